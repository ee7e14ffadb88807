using System;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Synovex.Utilities.Tests
{
    /// <summary>
    /// Mono's Windows Forms reports AccessibleRole.Default for labels, text boxes and group boxes;
    /// these report the roles that .NET Framework reports, so the translation rules can be reached.
    /// </summary>
    internal sealed class RoleAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly AccessibleRole role;

        public RoleAccessibleObject(Control owner, AccessibleRole role) : base(owner) => this.role = role;

        public override AccessibleRole Role => role;
    }

    /// <summary>
    /// A label with the StaticText role that records its anchors at the moment its text changes.
    /// </summary>
    internal sealed class StaticLabel : Label
    {
        public AnchorStyles AnchorWhileTextChanged { get; private set; }

        protected override AccessibleObject CreateAccessibilityInstance() => new RoleAccessibleObject(this, AccessibleRole.StaticText);

        protected override void OnTextChanged(EventArgs e)
        {
            AnchorWhileTextChanged = Anchor;
            base.OnTextChanged(e);
        }
    }

    internal sealed class EditBox : TextBox
    {
        protected override AccessibleObject CreateAccessibilityInstance() => new RoleAccessibleObject(this, AccessibleRole.Text);
    }

    internal sealed class Group : GroupBox
    {
        protected override AccessibleObject CreateAccessibilityInstance() => new RoleAccessibleObject(this, AccessibleRole.Grouping);
    }

    internal static class FormRunner
    {
        /// <summary>
        /// Runs the form in a message loop, does the check once it is shown, then closes it.
        /// </summary>
        public static void ShowAndCheck(Form form, Action check)
        {
            Exception failure = null;
            form.Shown += (sender, e) =>
            {
                try
                {
                    check();
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
                if (!form.IsDisposed)
                    form.Close();
            };
            Application.Run(form);
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
        }
    }
}
