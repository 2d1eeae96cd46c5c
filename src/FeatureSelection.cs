namespace GuiInstaller
{
    /// <summary>
    /// What the user marks to install, and what the installed product already holds. InstallProgress
    /// reads every public property as a bool, so only bool properties belong here. Setting a feature
    /// installed also marks it, so the installed features start marked.
    /// </summary>
    internal class FeatureSelection : ObservableObject
    {
        private bool isChromeMarked;
        private bool isChromeInstalled;
        private bool isEdgeMarked;
        private bool isEdgeInstalled;
        private bool isFirefoxMarked;
        private bool isFirefoxInstalled;
        private bool isOperaMarked;
        private bool isOperaInstalled;
        private bool isUwpMarked;
        private bool isUwpInstalled;
        private bool isElectronMarked;
        private bool isElectronInstalled;
        private bool isDesktopShortcutMarked;
        private bool isDesktopShortcutInstalled;
        private bool isStartMenuShortcutsMarked;
        private bool isStartMenuShortcutsInstalled;

        public bool IsChromeMarked
        {
            get { return this.isChromeMarked; }
            set { this.isChromeMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsChromeInstalled
        {
            get { return this.isChromeInstalled; }
            set { this.isChromeInstalled = value; this.IsChromeMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsEdgeMarked
        {
            get { return this.isEdgeMarked; }
            set { this.isEdgeMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsEdgeInstalled
        {
            get { return this.isEdgeInstalled; }
            set { this.isEdgeInstalled = value; this.IsEdgeMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsFirefoxMarked
        {
            get { return this.isFirefoxMarked; }
            set { this.isFirefoxMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsFirefoxInstalled
        {
            get { return this.isFirefoxInstalled; }
            set { this.isFirefoxInstalled = value; this.IsFirefoxMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsOperaMarked
        {
            get { return this.isOperaMarked; }
            set { this.isOperaMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsOperaInstalled
        {
            get { return this.isOperaInstalled; }
            set { this.isOperaInstalled = value; this.IsOperaMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsUwpMarked
        {
            get { return this.isUwpMarked; }
            set { this.isUwpMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsUwpInstalled
        {
            get { return this.isUwpInstalled; }
            set { this.isUwpInstalled = value; this.IsUwpMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsElectronMarked
        {
            get { return this.isElectronMarked; }
            set { this.isElectronMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsElectronInstalled
        {
            get { return this.isElectronInstalled; }
            set { this.isElectronInstalled = value; this.IsElectronMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsDesktopShortcutMarked
        {
            get { return this.isDesktopShortcutMarked; }
            set { this.isDesktopShortcutMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsDesktopShortcutInstalled
        {
            get { return this.isDesktopShortcutInstalled; }
            set { this.isDesktopShortcutInstalled = value; this.IsDesktopShortcutMarked |= value; RaisePropertyChangedEvent(); }
        }

        public bool IsStartMenuShortcutsMarked
        {
            get { return this.isStartMenuShortcutsMarked; }
            set { this.isStartMenuShortcutsMarked = value; RaisePropertyChangedEvent(); }
        }

        public bool IsStartMenuShortcutsInstalled
        {
            get { return this.isStartMenuShortcutsInstalled; }
            set { this.isStartMenuShortcutsInstalled = value; this.IsStartMenuShortcutsMarked |= value; RaisePropertyChangedEvent(); }
        }
    }
}
