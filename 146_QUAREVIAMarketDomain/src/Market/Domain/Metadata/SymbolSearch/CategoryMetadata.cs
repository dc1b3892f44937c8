using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Domain.Metadata.SymbolSearch
{
    /// <summary>
    /// A category of the symbol search tree. Parent and child links are set by the client after
    /// the categories are loaded.
    /// </summary>
    public class CategoryMetadata
    {
        private const byte CATEGORY = 0;
        private const byte EXCHANGE_CATEGORY = 1;

        private readonly List<CategoryMetadata> _childCategories = new List<CategoryMetadata>();
        private CategoryMetadata _parentCategory;

        /// <summary>
        /// Creates the category.
        /// </summary>
        public CategoryMetadata(int categoryId, int? parentCategoryId, string name, bool isSearchable)
        {
            CategoryId = categoryId;
            ParentCategoryId = parentCategoryId;
            Name = name;
            IsSearchable = isSearchable;
        }

        /// <summary>Gets the category id.</summary>
        public int CategoryId { get; private set; }

        /// <summary>Gets the id of the parent category; null for a top-level category.</summary>
        public int? ParentCategoryId { get; private set; }

        /// <summary>Gets the name.</summary>
        public string Name { get; private set; }

        /// <summary>Gets whether symbols can be searched in the category.</summary>
        public bool IsSearchable { get; private set; }

        /// <summary>Gets the child categories added so far.</summary>
        public IEnumerable<CategoryMetadata> ChildCategories
        {
            get { return _childCategories; }
        }

        /// <summary>Links the category to its parent.</summary>
        public void SetParentCategory(CategoryMetadata parentCategory)
        {
            _parentCategory = parentCategory;
        }

        /// <summary>Adds a child category.</summary>
        public void AddChildCategory(CategoryMetadata childCategory)
        {
            _childCategories.Add(childCategory);
        }

        /// <summary>Writes the fields; a derived category writes its own after these.</summary>
        protected virtual void WriteFields(IBitWriter archive)
        {
            archive.WriteInt32(CategoryId);
            archive.WriteNullableInt32(ParentCategoryId);
            archive.WriteNullableString(Name);
            archive.WriteBool(IsSearchable);
        }

        internal void Write(IBitWriter archive)
        {
            archive.WriteByte(this is ExchangeCategoryMetadata ? EXCHANGE_CATEGORY : CATEGORY);
            WriteFields(archive);
        }

        internal static CategoryMetadata Read(IBitReader archive)
        {
            byte kind = archive.ReadByte();
            int categoryId = archive.ReadInt32();
            int? parentCategoryId = archive.ReadNullableInt32();
            string name = archive.ReadNullableString();
            bool isSearchable = archive.ReadBool();
            if (kind == EXCHANGE_CATEGORY)
            {
                return ExchangeCategoryMetadata.Read(archive, categoryId, parentCategoryId, name, isSearchable);
            }

            return new CategoryMetadata(categoryId, parentCategoryId, name, isSearchable);
        }
    }
}
