using System.Collections.Generic;
namespace UWPHelper
{
    /// <summary>
    /// The merged function lists: their categories with their applications.
    /// </summary>
    public class FunctionInfo
    {
        private List<Category> _categoryList = new List<Category>();
        public List<Category> CategoryList
        {
            get
            {
                return this._categoryList;
            }
            set
            {
                this._categoryList = value;
            }
        }
    }
}
