/*
 * Adapts a delegate to ICommand for UI binding, and CanExecute always returns true. Each
 * constructor stores one of two delegate forms, and Execute runs whichever one was stored.
 */
using System;
using System.Windows.Input;

namespace SmartBoard.Model {
    public class CommandBase : ICommand {
        private Action m_action;
        private Action<object> m_action2;
        
        public bool CanExecute(object parameter) {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Each constructor sets only one field, so at most one delegate runs, and only the
        /// one-argument form receives the parameter.
        /// </summary>
        public void Execute(object parameter) {
            if(m_action!=null) m_action();
            if (m_action2 != null) m_action2(parameter);
        }

        
        public CommandBase(Action act) {
            m_action = act;
        }

        public CommandBase(Action<object> act) {
            this.m_action2 = act;
        }
    }
}
