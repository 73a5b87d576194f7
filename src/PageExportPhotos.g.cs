#pragma warning disable 1591

namespace PhotoLock {
    
    
    /// <summary>
    /// PageExportPhotos
    /// </summary>
    public partial class PageExportPhotos : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.StackPanel TitlePanel;
        
        internal System.Windows.Controls.TextBlock ApplicationTitle;
        
        internal System.Windows.Controls.TextBlock PageTitle;
        
        internal System.Windows.Controls.Grid ContentPanel;
        
        internal System.Windows.Controls.Button SelectAll;
        
        internal System.Windows.Controls.Button Export;
        
        internal System.Windows.Controls.Button Cancel;
        
        internal System.Windows.Controls.ListBox ExportList;
        
        internal System.Windows.Controls.StackPanel ProgressPanel;
        
        internal System.Windows.Controls.TextBlock ProgressText;
        
        internal System.Windows.Controls.ProgressBar ProgressBar;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/PhotoLock;component/PageExportPhotos.xaml", System.UriKind.Relative)); 
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.TitlePanel = ((System.Windows.Controls.StackPanel)(this.FindName("TitlePanel")));
            this.ApplicationTitle = ((System.Windows.Controls.TextBlock)(this.FindName("ApplicationTitle")));
            this.PageTitle = ((System.Windows.Controls.TextBlock)(this.FindName("PageTitle")));
            this.ContentPanel = ((System.Windows.Controls.Grid)(this.FindName("ContentPanel")));
            this.SelectAll = ((System.Windows.Controls.Button)(this.FindName("SelectAll")));
            this.Export = ((System.Windows.Controls.Button)(this.FindName("Export")));
            this.Cancel = ((System.Windows.Controls.Button)(this.FindName("Cancel")));
            this.ExportList = ((System.Windows.Controls.ListBox)(this.FindName("ExportList")));
            this.ProgressPanel = ((System.Windows.Controls.StackPanel)(this.FindName("ProgressPanel")));
            this.ProgressText = ((System.Windows.Controls.TextBlock)(this.FindName("ProgressText")));
            this.ProgressBar = ((System.Windows.Controls.ProgressBar)(this.FindName("ProgressBar")));
        }
    }
}

#pragma warning restore 1591
