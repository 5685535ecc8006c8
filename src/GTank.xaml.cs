/*
 * A user control showing one tank. Setting ID picks the liquid image, the label of the second
 * checkbox and the displayed name. TankConfig moves Enabled and StackCal between a held Tank
 * object and the two checkboxes. The setters touch controls built by InitializeComponent, so ID
 * and TankConfig can only be set after construction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using G70xLib;

namespace SoulConfigV2
{
    /// <summary>
    /// Interaction logic for GTank.xaml
    /// </summary>
    public partial class GTank : UserControl
    {
        /// <summary>
        /// Only the backing field is initialised here; the image and texts update when ID is
        /// assigned through the setter.
        /// </summary>
        protected TankID id = TankID.Fresh_1;
        public TankID ID
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                // The Fresh, Grey and Black cases label the checkbox "Stacked"; the LPG case
                // labels it "Calibrated" and disables it.
                switch (id)
                {
                    case TankID.Fresh_1:
                    case TankID.Fresh_2:
                        liquidBG.Source = new BitmapImage(new Uri("/waves/wave_blue.png", UriKind.Relative));
                        specialCheck.Content = "Stacked";
                        break;
                    case TankID.Grey_1:
                    case TankID.Grey_2:
                    case TankID.Grey_3:
                        liquidBG.Source = new BitmapImage(new Uri("/waves/wave_grey.png", UriKind.Relative));
                        specialCheck.Content = "Stacked";
                        break;
                    case TankID.Black_1:
                    case TankID.Black_2:
                        liquidBG.Source = new BitmapImage(new Uri("/waves/wave_black_g.png", UriKind.Relative));
                        specialCheck.Content = "Stacked";
                        break;
                    case TankID.LPG:
                        liquidBG.Source = new BitmapImage(new Uri("/waves/wave_lpg.png", UriKind.Relative));
                        specialCheck.Content = "Calibrated";
                        specialCheck.IsEnabled = false;
                        break;
                }
                // The name comes from the enum text, so Grey_2 shows as "Grey 2".
                idText.Text = GetIdString((int)id);
            }
        }

        /// <summary>
        /// The getter updates this instance in place and returns the same reference, so the caller
        /// and the control share one object.
        /// </summary>
        private Tank tank = new Tank();
        public Tank TankConfig
        {
            get
            {
                
                // Checkbox states are copied in on every read, so the returned Tank reflects the
                // current UI.
                tank.Enabled = enabledCheck.IsChecked.Value;
                tank.StackCal = specialCheck.IsChecked.Value;
                return tank;
            }
            set
            {
                // Other Tank fields are kept as given; only Enabled and StackCal are shown and
                // edited.
                tank = value;
                enabledCheck.IsChecked = tank.Enabled;
                specialCheck.IsChecked = tank.StackCal;
            }
        }

        public GTank()
        {
            InitializeComponent();
        }

        public string GetIdString(int id)
        {
            // Any number that is not a TankID member yields "Undefined" instead of a bare number.
            if (Enum.IsDefined(typeof(TankID), id))
            {
                return ((TankID)id).ToString().Replace('_', ' ');
            }
            return "Undefined";
        }
    }
}
