/*
 * A bindable row of values, with strings, a number and two flags, for WPF data binding through
 * INotifyPropertyChanged. Each property setter compares the new value with its backing field and
 * returns early when they are equal. Otherwise it stores the value and calls FirePropertyChanged
 * with the property's own name, so bound views refresh only on real changes. No setter checks or
 * rejects any value, including null.
 */
namespace WarehourseControlSystemWPF.Model
{
   public class SaoMaModel : System.ComponentModel.INotifyPropertyChanged
    {
        bool isSelected = false;
        string saoMaTime;
        string bh;
        string tiaoma;
        string tips;
        /// <summary>
        /// Unlike the other fields, this starts as true, so a new instance reports IsRight as true
        /// until it is set to false.
        /// </summary>
        bool isRight = true;
        /// <summary>
        /// FbkType starts at 0, and any int is accepted with no range check.
        /// </summary>
        int fbkType = 0;

        public int FbkType
        {
            get
            {
                return this.fbkType;
            }
            set
            {
                // Assigning the current value again, for example 0 to 0, returns here and raises
                // no PropertyChanged event.
                if (value == this.fbkType) return;

                this.fbkType = value;
                this.FirePropertyChanged("FbkType");
            }
        }

        public string SaoMaTime
        {
            get
            {
                return this.saoMaTime;
            }
            set
            {
                // For strings, == compares text, not references, so assigning an equal string
                // raises no event; null equals null as well.
                if (value == this.saoMaTime) return;

                this.saoMaTime = value;
                this.FirePropertyChanged("SaoMaTime");
            }
        }

        public string Bh
        {
            get
            {
                return this.bh;
            }
            set
            {
                if (value == this.bh) return;

                this.bh = value;
                this.FirePropertyChanged("Bh");
            }
        }

        public string Tiaoma
        {
            get
            {
                return this.tiaoma;
            }
            set
            {
                if (value == this.tiaoma) return;

                this.tiaoma = value;
                this.FirePropertyChanged("Tiaoma");
            }
        }

        public string Tips
        {
            get
            {
                return this.tips;
            }
            set
            {
                if (value == this.tips) return;

                this.tips = value;
                this.FirePropertyChanged("Tips");
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (value == this.isSelected) return;

                this.isSelected = value;
                this.FirePropertyChanged("IsSelected");
            }
        }

        public bool IsRight
        {
            get
            {
                return this.isRight;
            }
            set
            {
                if (value == this.isRight) return;

                this.isRight = value;
                this.FirePropertyChanged("IsRight");
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is null while nothing is subscribed, and the check avoids a
        /// NullReferenceException in that case.
        /// </summary>
        void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
