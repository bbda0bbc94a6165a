// Stands in for Microsoft.WindowsMobile.PocketOutlook.Task, TaskFolder and TaskCollection: a
// Pocket Outlook task and the tasks folder, kept by OutlookStore.
// As on the device, an unset date reads 4501-01-01 and an unset string reads "".
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    /// <summary>
    /// Tasks are kept as copies in OutlookStore.Tasks: Add stores a copy under a new ItemId and
    /// also gives that ItemId to the caller's task, the ItemId constructor copies a stored task
    /// out, and Update copies the task's properties back onto the stored one before saving. The
    /// collection's members lock OutlookStore.Tasks while they touch it, and GetEnumerator walks a
    /// snapshot of the list.
    /// </summary>
    public class Task
    {
        internal static readonly DateTime NoDate = new DateTime(4501, 1, 1);

        internal ItemId _itemId = new ItemId(0);
        private string _subject = "";
        private DateTime _dueDate = NoDate;
        private DateTime _reminderTime = NoDate;
        private bool _complete;

        public Task()
        {
        }

        /// <summary>
        /// Reads the stored task with this ItemId.
        /// </summary>
        public Task(ItemId itemId)
        {
            OutlookStore.Load();
            Task stored = TaskCollection.Find(itemId);
            if (stored == null)
                throw new ArgumentException("No task has this ItemId.", "itemId");
            stored.CopyTo(this);
            _itemId = itemId;
        }

        public ItemId ItemId
        {
            get { return _itemId; }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value == null ? "" : value; }
        }

        public DateTime DueDate
        {
            get { return _dueDate; }
            set { _dueDate = value; }
        }

        public DateTime ReminderTime
        {
            get { return _reminderTime; }
            set { _reminderTime = value; }
        }

        public bool Complete
        {
            get { return _complete; }
            set { _complete = value; }
        }

        /// <summary>
        /// Writes the task's properties to the stored task with its ItemId.
        /// </summary>
        public void Update()
        {
            OutlookStore.Load();
            CopyTo(TaskCollection.Find(_itemId));
            OutlookStore.Save();
        }

        internal void CopyTo(Task other)
        {
            other._subject = _subject;
            other._dueDate = _dueDate;
            other._reminderTime = _reminderTime;
            other._complete = _complete;
        }
    }

    public class TaskFolder
    {
        private TaskCollection _items = new TaskCollection();

        public TaskCollection Items
        {
            get { return _items; }
        }
    }

    public class TaskCollection : IEnumerable
    {
        internal TaskCollection()
        {
        }

        public int Count
        {
            get { lock (OutlookStore.Tasks) return OutlookStore.Tasks.Count; }
        }

        /// <summary>
        /// Orders the folder by the named Task property. Items with equal values keep their order.
        /// </summary>
        public void Sort(string property, bool descending)
        {
            PropertyInfo p = typeof(Task).GetProperty(property);
            lock (OutlookStore.Tasks)
            {
                Func<Task, IComparable> key = t => (IComparable)p.GetValue(t, null);
                Task[] sorted = descending
                    ? OutlookStore.Tasks.Cast<Task>().OrderByDescending(key).ToArray()
                    : OutlookStore.Tasks.Cast<Task>().OrderBy(key).ToArray();
                OutlookStore.Tasks.Clear();
                OutlookStore.Tasks.AddRange(sorted);
            }
        }

        /// <summary>
        /// Stores the task under a new ItemId.
        /// </summary>
        public void Add(Task item)
        {
            OutlookStore.Load();
            Store(item);
        }

        public IEnumerator GetEnumerator()
        {
            lock (OutlookStore.Tasks)
                return ((ArrayList)OutlookStore.Tasks.Clone()).GetEnumerator();
        }

        internal static Task Find(ItemId id)
        {
            lock (OutlookStore.Tasks)
            {
                foreach (Task t in OutlookStore.Tasks)
                    if (t.ItemId == id)
                        return t;
            }
            return null;
        }

        internal static void Store(Task item)
        {
            Task stored = new Task();
            item.CopyTo(stored);
            stored._itemId = item._itemId = OutlookStore.NewId();
            lock (OutlookStore.Tasks)
                OutlookStore.Tasks.Add(stored);
            OutlookStore.Save();
        }
    }
}
