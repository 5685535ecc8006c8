namespace G70xLib
{
    public class Tank
    {
        public bool Enabled { get; set; }

        /// <summary>
        /// "Stacked" for the water tanks; for LPG the unit's read-only "Calibrated" flag.
        /// </summary>
        public bool StackCal { get; set; }
    }
}
