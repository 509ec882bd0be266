using System.Collections.Generic;
using ExtendedInkCanvas.UndoRedo;
using Xunit;

namespace SmartBoard.Tests
{
    public class UndoRedoTests
    {
        private class Step : CommandItem
        {
            private readonly string _name;
            private readonly List<string> _log;

            public Step(string name, List<string> log)
            {
                _name = name;
                _log = log;
            }

            public override void Undo() { _log.Add("undo " + _name); }
            public override void Redo() { _log.Add("redo " + _name); }
        }

        [Fact]
        public void UndoAndRedoReplayStepsInOrderAndANewStepClearsRedo()
        {
            var log = new List<string>();
            var stack = new CommandStack();
            Assert.False(stack.IsEnableUndo);

            stack.Enqueue(new Step("a", log));
            stack.Enqueue(new Step("b", log));
            stack.Undo();
            stack.Undo();
            Assert.False(stack.IsEnableUndo);
            Assert.True(stack.IsEnableRedo);

            stack.Redo();
            Assert.Equal(new[] { "undo b", "undo a", "redo a" }, log);
            Assert.True(stack.IsEnableUndo);
            Assert.True(stack.IsEnableRedo);

            stack.Enqueue(new Step("c", log));
            Assert.False(stack.IsEnableRedo);
            stack.Redo();
            stack.Undo();
            Assert.Equal("undo c", log[log.Count - 1]);
        }
    }
}
