/*
 * Base for designer commands: it stores the builder context for subclasses, reports every command
 * as executable unless a subclass overrides CanExecute, and leaves Execute to each subclass.
 */
using System;
using System.Windows.Input;
using GrapeCity.Forguncy.CellTypes;

namespace Forguncy.CustomMenu
{
    public abstract class CommandBase : ICommand
    {
        protected IBuilderContext BuilderContext { get; set; }

        /// <summary>
        /// Leaves BuilderContext null.
        /// </summary>
        public CommandBase()
        {
        }

        public CommandBase(IBuilderContext builderContext)
        {
            this.BuilderContext = builderContext;
        }


        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Subclasses call this to raise CanExecuteChanged; nothing is raised when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }
       
        public abstract void Execute(object parameter);

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }
    }
}
