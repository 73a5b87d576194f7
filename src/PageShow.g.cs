#pragma warning disable 1591

namespace PhotoLock {
    
    
    /// <summary>
    /// PageShow
    /// </summary>
    public partial class PageShow : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        internal System.Windows.Controls.Grid LayoutRoot;
        
        internal System.Windows.Controls.Image Photo;
        
        internal Microsoft.Phone.Shell.ApplicationBarIconButton Prev;
        
        internal Microsoft.Phone.Shell.ApplicationBarIconButton Next;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/PhotoLock;component/PageShow.xaml", System.UriKind.Relative)); 
            this.LayoutRoot = ((System.Windows.Controls.Grid)(this.FindName("LayoutRoot")));
            this.Photo = ((System.Windows.Controls.Image)(this.FindName("Photo")));
            this.Prev = ((Microsoft.Phone.Shell.ApplicationBarIconButton)(this.FindName("Prev")));
            this.Next = ((Microsoft.Phone.Shell.ApplicationBarIconButton)(this.FindName("Next")));
        }
    }
}

#pragma warning restore 1591
