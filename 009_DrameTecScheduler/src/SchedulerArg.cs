/*
 * Defines the argument objects passed around creating, updating and deleting events and
 * categories. Each operation has a before-argument that carries the affected object plus a public
 * cancel flag. It also has an after-argument whose success flag callers can only read. That flag
 * is set through an internal method, so only code in this assembly reports the outcome.
 */
using System.ComponentModel;

namespace DrameTec.Scheduler
{
    public class SchedulerBeforeUpdateEventArg
    {
        public Event OriginalEvent;
        public Event UpdatedEvent;
        /// <summary>
        /// False by default; a handler sets it true to ask that the pending update not go ahead.
        /// </summary>
        public bool UpdateEventCancel = false;
    }
    public class SchedulerUpdateEventArg
    {
        public Event UpdatedEvent;
        private bool updateSucceed;
        public bool UpdateSucceed { get { return this.updateSucceed; } }
        /// <summary>
        /// Internal, so handlers can read UpdateSucceed but cannot change it.
        /// </summary>
        internal void setUpdateSucceed(bool succeed) { this.updateSucceed = succeed; }
    }
    public class SchedulerBeforeCreateEventArg
    {
        public Event CreatedEvent;
        public bool CreateEventCancel = false;
    }
    public class SchedulerCreateEventArg
    {
        public Event CreatedEvent;
        private bool createSucceed;
        public bool CreateSucceed { get { return this.createSucceed; } }
        internal void setCreateSucceed(bool succeed) { this.createSucceed = succeed; }
    }
    public class SchedulerBeforeDeleteEventArg
    {
        public Event DeletedEvent;
        public bool DeleteEventCancel = false;
    }
    public class SchedulerDeleteEventArg
    {
        public Event DeletedEvent;
        private bool deleteSucceed;
        public bool DeleteSucceed { get { return this.deleteSucceed; } }
        internal void setDeleteSucceed(bool succeed) { this.deleteSucceed = succeed; }
    }
    public class SchedulerBeforeUpdateCategoriesArg
    {
        /// <summary>
        /// Both arrays are public fields, so a handler can compare the old and new category sets
        /// before the update.
        /// </summary>
        public Category[] OriginalCategories;
        public Category[] UpdatedCategories;
        public bool UpdateCategoriesCancel = false;
    }
    public class SchedulerUpdateCategoriesArg
    {
        public Category[] UpdatedCategories;
        private bool updateSucceed;
        public bool UpdateSucceed { get { return this.updateSucceed; } }
        internal void setUpdateSucceed(bool succeed) { this.updateSucceed = succeed; }
    }
    public class SchedulerBeforeCreateCategoryArg
    {
        public Category CreatedCategory;
        public bool CreateCategoryCancel = false;
    }
    public class SchedulerCreateCategoryArg
    {
        public Category CreatedCategory;
        private bool createSucceed;
        public bool CreateSucceed { get { return this.createSucceed; } }
        internal void setCreateSucceed(bool succeed) { this.createSucceed = succeed; }
    }
    public class SchedulerBeforeDeleteCategoryArg
    {
        public Category DeletedCategory;
        public bool DeleteCategoryCancel = false;
    }
    public class SchedulerDeleteCategoryArg
    {
        public Category DeletedCategory;
        private bool deleteSucceed;
        public bool DeleteSucceed { get { return this.deleteSucceed; } }
        internal void setDeleteSucceed(bool succeed) { this.deleteSucceed = succeed; }
    }
    /// <summary>
    /// Has no members. The template pages use its type only as the anchor for GetWebResourceUrl,
    /// which finds embedded script resources through that type's assembly.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    internal class EmbededResource
    {
    }
}
