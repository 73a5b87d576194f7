#pragma warning disable 1591

namespace PhotoLock {
    
    
    /// <summary>
    /// MainPage
    /// </summary>
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Canvas CanvasLines;
        
        internal System.Windows.Controls.Canvas Canvas;
        
        internal System.Windows.Controls.Image Dot1;
        
        internal System.Windows.Controls.Image Dot2;
        
        internal System.Windows.Controls.Image Dot3;
        
        internal System.Windows.Controls.Image Dot4;
        
        internal System.Windows.Controls.Image Dot5;
        
        internal System.Windows.Controls.Image Dot6;
        
        internal System.Windows.Controls.Image Dot7;
        
        internal System.Windows.Controls.Image Dot8;
        
        internal System.Windows.Controls.Image Dot9;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/PhotoLock;component/MainPage.xaml", System.UriKind.Relative)); 
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.CanvasLines = ((System.Windows.Controls.Canvas)(this.FindName("CanvasLines")));
            this.Canvas = ((System.Windows.Controls.Canvas)(this.FindName("Canvas")));
            this.Dot1 = ((System.Windows.Controls.Image)(this.FindName("Dot1")));
            this.Dot2 = ((System.Windows.Controls.Image)(this.FindName("Dot2")));
            this.Dot3 = ((System.Windows.Controls.Image)(this.FindName("Dot3")));
            this.Dot4 = ((System.Windows.Controls.Image)(this.FindName("Dot4")));
            this.Dot5 = ((System.Windows.Controls.Image)(this.FindName("Dot5")));
            this.Dot6 = ((System.Windows.Controls.Image)(this.FindName("Dot6")));
            this.Dot7 = ((System.Windows.Controls.Image)(this.FindName("Dot7")));
            this.Dot8 = ((System.Windows.Controls.Image)(this.FindName("Dot8")));
            this.Dot9 = ((System.Windows.Controls.Image)(this.FindName("Dot9")));
        }
    }
}

#pragma warning restore 1591
