using System;
using System.Collections.Generic;
using System.ComponentModel;
using Spark.Utils.BusyManagement;
using Spark.Utils.Collections;
using Xunit;

namespace Spark.Tests.Utils
{
    public class BusyWorker : ICanBeBusy
    {
        private bool busy;
        private string name;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IamBusy
        {
            get { return busy; }
            set { busy = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IamBusy))); }
        }

        public string Name
        {
            get { return name; }
            set { name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Name))); }
        }

        public void RaiseAllChanged()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }

    public class BusyManagerTests
    {
        [Fact]
        public void SystemBusy_follows_the_monitored_objects_and_reports_old_and_new_values()
        {
            using (var manager = new BusyManager())
            {
                var changes = new List<Tuple<bool, bool>>();
                manager.SystemBusyChanged += e => changes.Add(Tuple.Create(e.OldValue, e.NewValue));
                var a = new BusyWorker();
                var b = new BusyWorker();
                manager.StartMonitor(a);
                manager.StartMonitor(b);

                a.IamBusy = true;
                Assert.True(manager.SystemBusy);

                b.IamBusy = true;
                a.IamBusy = false;
                Assert.True(manager.SystemBusy);

                b.IamBusy = false;
                Assert.False(manager.SystemBusy);

                Assert.Equal(new[] { Tuple.Create(false, true), Tuple.Create(true, false) }, changes);
            }
        }

        [Fact]
        public void BusyMessage_change_is_reported_and_a_busy_object_cannot_leave_the_monitor()
        {
            using (var manager = new BusyManager())
            {
                string oldMessage = null, newMessage = null;
                manager.BusyMessageChanged += e => { oldMessage = e.OldValue; newMessage = e.NewValue; };
                manager.BusyMessage = "Exporting";
                Assert.Equal("Loading please wait", oldMessage);
                Assert.Equal("Exporting", newMessage);

                var worker = new BusyWorker();
                manager.StartMonitor(worker);
                worker.IamBusy = true;
                Assert.Throws<InvalidOperationException>(() => manager.StopMonitor(worker));

                worker.IamBusy = false;
                manager.StopMonitor(worker);
                worker.IamBusy = true;
                Assert.False(manager.SystemBusy);
            }
        }
    }

    public class PropertyObservableCollectionTests
    {
        [Fact]
        public void Observed_property_changes_of_items_are_called_back_and_forwarded_until_the_item_leaves()
        {
            var first = new BusyWorker();
            var list = new PropertyObservableCollection<BusyWorker>(new List<BusyWorker> { first });
            var called = new List<string>();
            var forwarded = new List<object>();
            list.Observe(w => w.Name, (w, p) => called.Add(p));
            list.ItemPropertyChanged += (s, e) => forwarded.Add(s);

            first.Name = "a";
            first.IamBusy = true;
            var second = new BusyWorker();
            list.Add(second);
            second.Name = "b";
            list.Remove(first);
            first.Name = "c";

            Assert.Equal(new[] { "Name", "Name" }, called);
            Assert.Equal(new object[] { first, second }, forwarded);
        }

        [Fact]
        public void A_notice_for_all_properties_does_not_throw_out_of_the_item()
        {
            var worker = new BusyWorker();
            var list = new PropertyObservableCollection<BusyWorker>(new List<BusyWorker> { worker });
            list.Observe(w => w.Name);

            Assert.Null(Record.Exception(() => worker.RaiseAllChanged()));
        }
    }
}
