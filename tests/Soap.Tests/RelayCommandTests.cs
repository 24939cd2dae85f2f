using System;
using Soap.MVVM;
using Xunit;

namespace Soap.Tests
{
    // A command wired as the view models wire theirs: an action and a check on the model's state.
    public class RelayCommandTests
    {
        [Fact]
        public void CanExecuteFollowsTheCheckAndExecuteRunsTheAction()
        {
            var runs = 0;
            var enabled = false;
            var command = new ActionRelayCommand(() => runs++, () => enabled);

            Assert.False(command.CanExecute(null));
            enabled = true;
            Assert.True(command.CanExecute(null));
            command.Execute(null);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ACheckThatThrowsDisablesTheCommand()
        {
            var command = new ActionRelayCommand(() => { }, () => throw new InvalidOperationException());

            Assert.False(command.CanExecute(null));
        }
    }
}
