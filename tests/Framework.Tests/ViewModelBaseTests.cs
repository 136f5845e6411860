using System;
using System.Collections.Generic;
using System.ComponentModel;
using Garmevo.Interface.App;
using Garmevo.Interface.Validation;
using Intuit.Dalvevik.Quicken.Interface.Commanding;
using Xunit;

namespace Framework.Tests
{
    public class ViewModelBaseTests
    {
        private class NameVm : ViewModelBase
        {
            private string name = "";

            public NameVm()
            {
                PropertyValidators.Add(new PropertyValidator<NameVm>(this, "Name", new List<Func<NameVm, string>>
                {
                    vm => vm.Name.Length < 4 ? "too short" : string.Empty
                }));
            }

            public string Name
            {
                get { return name; }
                set { name = value; RaisePropertyChanged(); }
            }

            public int Count { set { RaisePropertyChanged(() => Count); } get { return 0; } }
        }

        [Fact]
        public void ValidatorsDriveDataErrorInfo_AndChangesAreNotifiedByName()
        {
            var vm = new NameVm();
            var raised = new List<string>();
            vm.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            vm.Name = "ab";
            Assert.Equal("too short", ((IDataErrorInfo)vm)["Name"]);
            Assert.Equal("Name", vm.Error);

            vm.Name = "abcd";
            Assert.Equal(string.Empty, vm["Name"]);
            Assert.Equal(string.Empty, vm.Error);

            vm.Count = 1;
            Assert.Equal(new[] { "Name", "Error", "Name", "Error", "Count" }, raised);
        }

        [Fact]
        public void DelegateCommand_AsksItsPredicate_AndPassesTheParameter()
        {
            bool allowed = false;
            int runs = 0;
            var command = new DelegateCommand(() => runs++, () => allowed);
            int changed = 0;
            command.CanExecuteChanged += (s, e) => changed++;

            Assert.False(command.CanExecute(null));
            allowed = true;
            command.RaiseCanExecuteChanged();
            Assert.True(command.CanExecute(null));
            command.Execute(null);

            string seen = null;
            var typed = new DelegateCommand<string>(p => seen = p, p => p != null);
            Assert.False(((System.Windows.Input.ICommand)typed).CanExecute(null));
            ((System.Windows.Input.ICommand)typed).Execute("x");

            Assert.Equal(1, changed);
            Assert.Equal(1, runs);
            Assert.Equal("x", seen);
        }
    }
}
