using System.Windows.Forms;

namespace UtilsLibrary.GUI.Balloons
{
    /// <summary>
    /// The icons a balloon's title can carry
    /// </summary>
    public enum TooltipIcon
    {
        None = ToolTipIcon.None,
        Info = ToolTipIcon.Info,
        Warning = ToolTipIcon.Warning,
        Error = ToolTipIcon.Error
    }

    /// <summary>
    /// A balloon tip shown while the mouse rests on a control
    /// </summary>
    public class HoverBalloon : ToolTip
    {
        public HoverBalloon()
        {
            IsBalloon = true;
        }

        public string Title
        {
            get { return ToolTipTitle; }
            set { ToolTipTitle = value; }
        }

        public TooltipIcon TitleIcon
        {
            get { return (TooltipIcon)ToolTipIcon; }
            set { ToolTipIcon = (ToolTipIcon)value; }
        }
    }
}
