/*
 * Holds UI state flags, page numbers and panel visibilities as bindable properties. Each setter
 * stores its value and then raises PropertyChanged with the property's name, so bound views
 * refresh after every assignment.
 */
using System.Windows;
using System.ComponentModel;

namespace Norremex.Jupiter.JM1.Struct
{
    internal class Configuration : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after every setter assignment, even when the new value equals the old one; while
        /// no handler is attached, setters just store the value silently.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Starts true, and OnConnected starts false, so a new instance is locked and not connected
        /// until a caller changes them.
        /// </summary>
        private bool locked = true;
        private bool onConnected = false;
        public bool Locked
        {
            get { return locked; }
            set
            {
                locked = value;
                // The string passed must match the property name exactly, or bindings on this
                // property will not refresh.
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Locked"));
            }
        }
        public bool OnConnected
        {
            get { return onConnected; }
            set
            {
                onConnected = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("OnConnected"));
            }
        }

        private int _Main_PageNo = 0;
        public int Main_PageNo
        {
            get { return _Main_PageNo; }
            set
            {
                _Main_PageNo = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Main_PageNo"));
            }
        }

        /// <summary>
        /// Stored as a double, unlike the int page numbers beside it, so fractional values pass
        /// through unchanged.
        /// </summary>
        private double _Menu_PageNo = 0;
        public double Menu_PageNo
        {
            get { return _Menu_PageNo; }
            set
            {
                _Menu_PageNo = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Menu_PageNo"));
            }
        }

        private int _Setup_PageNo = 0;
        public int Setup_PageNo
        {
            get { return _Setup_PageNo; }
            set
            {
                _Setup_PageNo = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Setup_PageNo"));
            }
        }

        /// <summary>
        /// Starts Collapsed, so the frame takes no layout space until it is shown.
        /// </summary>
        private Visibility additionalFrameVisibility = Visibility.Collapsed;
        public Visibility AdditionalFrameVisibility
        {
            get { return additionalFrameVisibility; }
            set
            {
                additionalFrameVisibility = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("AdditionalFrameVisibility"));
            }
        }

        /// <summary>
        /// Has no initializer, so it takes the enum's default, Visible, and the panel shows from
        /// the start.
        /// </summary>
        private Visibility fwVersionPanelVisibility;
        public Visibility FwVersionPanelVisibility
        {
            get { return fwVersionPanelVisibility; }
            set
            {
                fwVersionPanelVisibility = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("FwVersionPanelVisibility"));
            }
        }
    }
}
