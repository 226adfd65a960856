using System.ComponentModel;
using System.Drawing;

namespace valreza.AF.Common.ImageViewer
{
    /// <summary>
    /// Ein Rechteck, das ein Viewer auf einer Seite hervorhebt. RegionInTwips null heißt: nicht angegeben.
    /// </summary>
    public class HighlightRegion : INotifyPropertyChanged
    {
        private Rectangle _region;

        public HighlightRegion()
        {
        }

        public HighlightRegion(Rectangle region) : this(region, 0)
        {
        }

        public HighlightRegion(Rectangle region, int page)
        {
            Region = region;
            Page = page;
        }

        /// <summary>
        /// A region in the given colour on the page the viewer shows (page 0).
        /// </summary>
        public HighlightRegion(Rectangle region, Color regionColor) : this(string.Empty, region, regionColor, 0)
        {
        }

        public HighlightRegion(string name, Rectangle region, Color regionColor, int page) : this(region, page)
        {
            Name = name;
            RegionColor = regionColor;
        }

        public string Name { get; set; }
        /// <summary>
        /// Raises PropertyChanged ("Region") when the viewer moves or resizes the region.
        /// </summary>
        public Rectangle Region
        {
            get { return _region; }
            set
            {
                if (_region == value) return;
                _region = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Region)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public Color RegionColor { get; set; }
        public int Page { get; set; }
        public bool? RegionInTwips { get; set; }
        public bool? FromFocusedControl { get; set; }

        /// <summary>
        /// The id of the region in the viewer once it is drawn.
        /// </summary>
        public int Id { get; set; }

        public bool? IsResizeable { get; set; }

        public bool MustBeVisible { get; set; }

        public int VisibleSortOrder { get; set; }

        /// <summary>
        /// Überträgt alle Werte dieser Region auf <paramref name="target"/>.
        /// </summary>
        public void CopyTo(HighlightRegion target)
        {
            target.Name = Name;
            target.Region = Region;
            target.RegionColor = RegionColor;
            target.Page = Page;
            target.RegionInTwips = RegionInTwips;
            target.FromFocusedControl = FromFocusedControl;
        }
    }
}
