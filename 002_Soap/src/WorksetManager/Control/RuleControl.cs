namespace Soap.WorksetManager.Control {
    using System;
    using System.Collections;
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    
    
    /// <summary>
    /// RuleControl
    /// </summary>
    public class RuleControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        private bool _contentLoaded;
        public static readonly System.Windows.DependencyProperty ShowParameterRuleProperty = DependencyProperty.Register("ShowParameterRule", typeof(bool), typeof(RuleControl), new PropertyMetadata(false));
        public static readonly DependencyProperty ParameterRuleCollectionProperty = DependencyProperty.Register("ParameterRuleCollection", typeof(System.Collections.IList), typeof(RuleControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowFileNameRuleProperty = DependencyProperty.Register("ShowFileNameRule", typeof(bool), typeof(RuleControl), new PropertyMetadata(false));
        public static readonly DependencyProperty FileNameRuleCollectionProperty = DependencyProperty.Register("FileNameRuleCollection", typeof(System.Collections.IList), typeof(RuleControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowFamilyNameRuleProperty = DependencyProperty.Register("ShowFamilyNameRule", typeof(bool), typeof(RuleControl), new PropertyMetadata(false));
        public static readonly DependencyProperty FamilyNameRuleCollectionProperty = DependencyProperty.Register("FamilyNameRuleCollection", typeof(System.Collections.IList), typeof(RuleControl), new PropertyMetadata(null));
        public static readonly DependencyProperty ShowFamilyTypeNameRuleProperty = DependencyProperty.Register("ShowFamilyTypeNameRule", typeof(bool), typeof(RuleControl), new PropertyMetadata(false));
        public static readonly DependencyProperty FamilyTypeNameRuleCollectionProperty = DependencyProperty.Register("FamilyTypeNameRuleCollection", typeof(System.Collections.IList), typeof(RuleControl), new PropertyMetadata(null));
        public static readonly DependencyProperty NewRuleCommandProperty = DependencyProperty.Register("NewRuleCommand", typeof(ICommand), typeof(RuleControl), new PropertyMetadata(null));
        public static readonly DependencyProperty DeleteRuleCommandProperty = DependencyProperty.Register("DeleteRuleCommand", typeof(ICommand), typeof(RuleControl), new PropertyMetadata(null));
        public static readonly DependencyProperty CategoryRuleCollectionProperty = DependencyProperty.Register("CategoryRuleCollection", typeof(System.Collections.IList), typeof(RuleControl), new PropertyMetadata(null));
        /// <summary>
        /// RuleControl Constructor
        /// </summary>
        public RuleControl() {
            this.InitializeComponent();
        }
        public bool ShowParameterRule {
            get {
                return ((bool)(base.GetValue(ShowParameterRuleProperty)));
            }
            set {
                base.SetValue(ShowParameterRuleProperty, value);
            }
        }
        public System.Collections.IList ParameterRuleCollection {
            get {
                return ((System.Collections.IList)(base.GetValue(ParameterRuleCollectionProperty)));
            }
            set {
                base.SetValue(ParameterRuleCollectionProperty, value);
            }
        }
        public bool ShowFileNameRule {
            get {
                return ((bool)(base.GetValue(ShowFileNameRuleProperty)));
            }
            set {
                base.SetValue(ShowFileNameRuleProperty, value);
            }
        }
        public System.Collections.IList FileNameRuleCollection {
            get {
                return ((System.Collections.IList)(base.GetValue(FileNameRuleCollectionProperty)));
            }
            set {
                base.SetValue(FileNameRuleCollectionProperty, value);
            }
        }
        public bool ShowFamilyNameRule {
            get {
                return ((bool)(base.GetValue(ShowFamilyNameRuleProperty)));
            }
            set {
                base.SetValue(ShowFamilyNameRuleProperty, value);
            }
        }
        public System.Collections.IList FamilyNameRuleCollection {
            get {
                return ((System.Collections.IList)(base.GetValue(FamilyNameRuleCollectionProperty)));
            }
            set {
                base.SetValue(FamilyNameRuleCollectionProperty, value);
            }
        }
        /// <summary>
        /// ShowFamilyTypeNameRule Declaration
        /// </summary>
        public bool ShowFamilyTypeNameRule {
            get {
                return ((bool)(base.GetValue(ShowFamilyTypeNameRuleProperty)));
            }
            set {
                base.SetValue(ShowFamilyTypeNameRuleProperty, value);
            }
        }
        /// <summary>
        /// FamilyTypeNameRuleCollection Declaration
        /// </summary>
        public System.Collections.IList FamilyTypeNameRuleCollection {
            get {
                return ((System.Collections.IList)(base.GetValue(FamilyTypeNameRuleCollectionProperty)));
            }
            set {
                base.SetValue(FamilyTypeNameRuleCollectionProperty, value);
            }
        }
        /// <summary>
        /// The rule's category condition: every category of the document, the chosen ones checked.
        /// </summary>
        public System.Collections.IList CategoryRuleCollection {
            get {
                return ((System.Collections.IList)(base.GetValue(CategoryRuleCollectionProperty)));
            }
            set {
                base.SetValue(CategoryRuleCollectionProperty, value);
            }
        }
        public ICommand NewRuleCommand {
            get {
                return ((ICommand)(base.GetValue(NewRuleCommandProperty)));
            }
            set {
                base.SetValue(NewRuleCommandProperty, value);
            }
        }
        public ICommand DeleteRuleCommand {
            get {
                return ((ICommand)(base.GetValue(DeleteRuleCommandProperty)));
            }
            set {
                base.SetValue(DeleteRuleCommandProperty, value);
            }
        }
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.10.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            this._contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Guardian;component/worksetmanager/control/rulecontrol.xaml", System.UriKind.Relative);

        #line 1 "..\\..\\..\\WorksetManager\\Control\\RuleControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);

        #line default
        #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.10.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            this._contentLoaded = true;
        }
    }
}
