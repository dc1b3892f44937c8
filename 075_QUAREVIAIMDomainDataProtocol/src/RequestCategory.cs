using System;

namespace QUAREVIA.IM.Domain.Data.Protocol
{
    /// <summary>
    /// A category of client requests as the server lists it; a category whose parent id is 0 is a
    /// top-level category, any other is a subcategory of the category with that id. The list is sent
    /// with XmlSerializer (see <see cref="GetRequestCategoriesResponse"/>), so the properties are
    /// public and settable.
    /// </summary>
    [Serializable]
    public sealed class RequestCategory
    {
        /// <summary>
        /// Stands for an unknown category.
        /// </summary>
        public static readonly RequestCategory Empty = new RequestCategory();

        private int _id;
        private int _parentCategoryId;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int ParentCategoryId
        {
            get { return _parentCategoryId; }
            set { _parentCategoryId = value; }
        }
    }
}
