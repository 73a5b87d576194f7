#pragma warning disable 1591

namespace PhotoLock {
    
    
    /// <summary>
    /// PanoramaPage1
    /// </summary>
    public partial class PanoramaPage1 : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal Microsoft.Phone.Controls.Panorama Panorama;
        
        internal System.Windows.Controls.ListBox AlbumsList;
        
        internal System.Windows.Controls.Button Buy;
        
        internal System.Windows.Controls.Button Rate;
        
        internal System.Windows.Controls.Button Support;
        
        internal System.Windows.Controls.Button ChangeCode;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Windows.Markup.XamlGenerator.MSBuild", "7.1.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/PhotoLock;component/PanoramaPage1.xaml", System.UriKind.Relative)); 
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.Panorama = ((Microsoft.Phone.Controls.Panorama)(this.FindName("Panorama")));
            this.AlbumsList = ((System.Windows.Controls.ListBox)(this.FindName("AlbumsList")));
            this.Buy = ((System.Windows.Controls.Button)(this.FindName("Buy")));
            this.Rate = ((System.Windows.Controls.Button)(this.FindName("Rate")));
            this.Support = ((System.Windows.Controls.Button)(this.FindName("Support")));
            this.ChangeCode = ((System.Windows.Controls.Button)(this.FindName("ChangeCode")));
        }
    }
}

#pragma warning restore 1591
