/*
 * A set of integer layout values (grid rows, columns, spans, heights and widths), each exposed as
 * a bindable property with INotifyPropertyChanged so a view can be rearranged at run time. Every
 * setter uses the same pattern: it returns when the value is unchanged, otherwise it stores the
 * value and raises PropertyChanged with the exact property name. No setter checks ranges, and no
 * setter updates a related property, so any consistency between positions, spans and sizes is left
 * to the code that assigns them.
 */
namespace WarehourseControlSystemWPF.Model
{
    public class ViewSizeModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// This event has no subscribers until a binding attaches, and FirePropertyChanged checks
        /// for that before raising it.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        void FirePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// These initializers set the starting layout, and assigning them raises no event because
        /// no setter runs.
        /// </summary>
        private int stackPanelRowSpan = 3;
        private int stackPanelHeight = 625;
        private int fenboHeight = 221;
        private int rukuHeight = 221;
        private int paixHeight = 132;
        /// <summary>
        /// Fuhe and Jihuo both start 666 wide, with a column span of 1.
        /// </summary>
        private int fuheWidth = 666;
        private int jihuoWidth = 666;
        private int fuheColumnSpan = 1;
        private int jihuoColumnSpan = 1;
        /// <summary>
        /// By default Jihuo sits at column 1, row 3, and Fuhe at column 1, row 2, so they are
        /// stacked in adjacent rows of the same column.
        /// </summary>
        private int jihuoColumn = 1 ;
        private int jihuoRow =  3;
        private int fuheColumn = 1;
        private int fuheRow = 2; 

        public int StackPanelRowSpan
        {
            get
            {
                return this.stackPanelRowSpan;
            }
            set
            {
                // Re-assigning the same number returns here, so repeated layout passes that write
                // unchanged values raise no events.
                if (value == this.stackPanelRowSpan) return;

                this.stackPanelRowSpan = value;
                // The string must match the property name exactly, or bindings on
                // StackPanelRowSpan will not refresh, and nothing reports the mismatch.
                this.FirePropertyChanged("StackPanelRowSpan");
            }
        }

        public int StackPanelHeight
        {
            get
            {
                return this.stackPanelHeight;
            }
            set
            {
                if (value == this.stackPanelHeight) return;

                this.stackPanelHeight = value;
                this.FirePropertyChanged("StackPanelHeight");
            }
        }

        public int FenboHeight
        {
            get
            {
                return this.fenboHeight;
            }
            set
            {
                if (value == this.fenboHeight) return;

                this.fenboHeight = value;
                this.FirePropertyChanged("FenboHeight");
            }
        }

        public int PaixHeight
        {
            get
            {
                return this.paixHeight;
            }
            set
            {
                if (value == this.paixHeight) return;

                this.paixHeight = value;
                this.FirePropertyChanged("PaixHeight");
            }
        }

        public int RukuHeight
        {
            get
            {
                return this.rukuHeight;
            }
            set
            {
                if (value == this.rukuHeight) return;

                this.rukuHeight = value;
                this.FirePropertyChanged("RukuHeight");
            }
        }

        public int FuheWidth
        {
            get
            {
                return this.fuheWidth;
            }
            set
            {
                if (value == this.fuheWidth) return;

                this.fuheWidth = value;
                this.FirePropertyChanged("FuheWidth");
            }
        }

        public int JihuoWidth
        {
            get
            {
                return this.jihuoWidth;
            }
            set
            {
                if (value == this.jihuoWidth) return;

                this.jihuoWidth = value;
                this.FirePropertyChanged("JihuoWidth");
            }
        }

        public int FuheColumnSpan
        {
            get
            {
                return this.fuheColumnSpan;
            }
            set
            {
                if (value == this.fuheColumnSpan) return;

                this.fuheColumnSpan = value;
                this.FirePropertyChanged("FuheColumnSpan");
            }
        }

        public int JihuoColumnSpan
        {
            get
            {
                return this.jihuoColumnSpan;
            }
            set
            {
                if (value == this.jihuoColumnSpan) return;

                this.jihuoColumnSpan = value;
                this.FirePropertyChanged("JihuoColumnSpan");
            }
        }

        /// <summary>
        /// Changing JihuoColumn alone does not move Fuhe, so two elements can end up sharing a cell
        /// unless both are set.
        /// </summary>
        public int JihuoColumn
        {
            get
            {
                return this.jihuoColumn;
            }
            set
            {
                if (value == this.jihuoColumn) return;

                this.jihuoColumn = value;
                this.FirePropertyChanged("JihuoColumn");
            }
        }

        public int JihuoRow
        {
            get
            {
                return this.jihuoRow;
            }
            set
            {
                if (value == this.jihuoRow) return;

                this.jihuoRow = value;
                this.FirePropertyChanged("JihuoRow");
            }
        }

        public int FuheColumn
        {
            get
            {
                return this.fuheColumn;
            }
            set
            {
                if (value == this.fuheColumn) return;

                this.fuheColumn = value;
                this.FirePropertyChanged("FuheColumn");
            }
        }

        /// <summary>
        /// Example: setting FuheRow to 3 while JihuoRow keeps its default of 3 places both at
        /// column 1, row 3, and only "FuheRow" is raised.
        /// </summary>
        public int FuheRow
        {
            get
            {
                return this.fuheRow;
            }
            set
            {
                if (value == this.fuheRow) return;

                this.fuheRow = value;
                this.FirePropertyChanged("FuheRow");
            }
        }

    }
}
