/*
 * Bindable category holding a name and a selection flag. Both setters go through SetProperty,
 * which raises a change notification when the value differs.
 */
using Prism.Mvvm;

namespace MELLERIX.Models
{
    public class Category : BindableBase
    {
        private string name;
        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        private bool isSelected = false;

        public Category()
        {
        }

        public Category(string name)
        {
            this.Name = name;
        }

        public Category(string name, bool isSelected)
        {
            this.Name = name;
            this.IsSelected = isSelected;
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        /// <summary>
        /// Returns Name, so controls that display an item's string show the category name, or null
        /// when no name is set.
        /// </summary>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
