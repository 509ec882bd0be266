/*
 * Keeps an undo and redo history of CommandItem objects in two stacks. Enqueue records a new
 * action and drops the redo history. Undo and Redo each move the top item to the other stack after
 * running its Undo or Redo. Each of these three calls then raises PropertyChanged for IsEnableRedo
 * and IsEnableUndo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ExtendedInkCanvas.UndoRedo
{
	public class CommandStack : IDisposable, INotifyPropertyChanged
	{
		private Stack<CommandItem> _undoStack;
		private Stack<CommandItem> _redoStack;


		/// <summary>
		/// True while at least one item can be undoneIts changes are announced only by Enqueue,
		/// Undo and Redo.
		/// </summary>
		public bool IsEnableUndo
		{
			get
			{
				if (_undoStack.Count > 0)
				{
					return true;
				}
				return false;
			}
		}

		public bool IsEnableRedo
		{
			get
			{
				if(_redoStack.Count > 0){
					return true;
				}
				return false;
			}
		}

		public CommandStack()
		{
			_undoStack = new Stack<CommandItem>();
			_redoStack = new Stack<CommandItem>();
		}

		public void Dispose()
		{
			if (_undoStack != null)
			{
				_undoStack.Clear();
				_undoStack = null;
			}
			if (_redoStack != null)
			{
				_redoStack.Clear();
				_redoStack = null;
			}
		}

		/// <summary>
		/// The item is pushed as already performed, because Enqueue never calls its Redo.
		/// </summary>
		public void Enqueue(CommandItem item)
		{
			_undoStack.Push(item);
			if (_redoStack.Count > 0)
			{
				// A new action makes earlier undone items impossible to redo.
				_redoStack.Clear();
			}
			if (PropertyChanged != null) {
				PropertyChanged(this,new PropertyChangedEventArgs("IsEnableRedo"));
			}
			if (PropertyChanged != null) {
				PropertyChanged(this,new PropertyChangedEventArgs("IsEnableUndo"));
			}
		}

		public void Undo()
		{
			// On an empty stack nothing changes, yet both notifications are still raised.
			if (_undoStack.Count > 0)
			{
				CommandItem item = _undoStack.Pop();
				item.Undo();
				_redoStack.Push(item);
			}
			if (PropertyChanged != null) {
				PropertyChanged(this,new PropertyChangedEventArgs("IsEnableRedo"));
			}
			if (PropertyChanged != null) {
				PropertyChanged(this,new PropertyChangedEventArgs("IsEnableUndo"));
			}
		}

		public void Redo()
		{
			if (_redoStack.Count > 0)
			{
				CommandItem item = _redoStack.Pop();
				item.Redo();
				_undoStack.Push(item);
			}
			if (PropertyChanged != null) {
				PropertyChanged(this,new PropertyChangedEventArgs("IsEnableRedo"));
			}
			if (PropertyChanged != null) {
				PropertyChanged(this,new PropertyChangedEventArgs("IsEnableUndo"));
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
