/*
 * Wraps either a parameterless or a one-argument delegate as an ICommand that reports it can
 * always execute.
 */
using System;
using System.Windows.Input;

namespace ExtendedInkCanvas.Command
{
    /// <summary>
    /// コマンドを実装するための基底クラスの定義
    /// </summary>
    public class CommandBase : ICommand
    {
        Action m_action;

        Action<object> m_action2;

        public bool CanExecute(object parameter)
        {
            // This never returns false, so controls bound to the command stay enabled.
            return true;
        }

        // CanExecuteChangedが使われることはない予定なので、
        // 単にイベントの登録と解除ができるように空実装を作っておく　
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Each constructor stores one delegate, which runs here if it is not null; only the
        /// one-argument form receives the parameter.
        /// </summary>
        public void Execute(object parameter)
        {
            if (m_action != null)
            {
                m_action();
            }

            if (m_action2 != null)
            {
                m_action2(parameter);
            }
        }

        public CommandBase(Action act)
        {
            m_action = act;
        }

        public CommandBase(Action<object> act)
        {
            m_action2 = act;
        }
    }
}
