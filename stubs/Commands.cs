// Stand-in for the designer program's plug-in SDK (namespace GrapeCity.Forguncy.Commands): only the
// members that the plug-in calls, and PlainCommand, which stands in for the host's own commands
// that a page may hold.
namespace GrapeCity.Forguncy.Commands
{
    public abstract class Command
    {
        public virtual Command Clone()
        {
            return (Command)MemberwiseClone();
        }
    }

    /// <summary>
    /// Stands in for any command of the host's command editor: one named step.
    /// </summary>
    public class PlainCommand : Command
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Which commands the host's command editor offers: page commands or client-side ones.
    /// </summary>
    public enum CommandScope
    {
        Page,
        Client
    }
}
