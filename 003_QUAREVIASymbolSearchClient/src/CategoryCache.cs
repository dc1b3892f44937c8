/*
 * Keeps the category list from a search-conditions response and indexes it by category id, with
 * each category linked to its parent and children. It is built either from a fresh server response
 * or, through the parameterless constructor and Deserialize, from bytes read off disk. Both paths
 * fill the dictionary first and then link the categories, because the linking step looks parents
 * up in that dictionary. Serialize writes a cache version byte followed by the response's own
 * serialized bytes, and Deserialize rejects any other version byte.
 */
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;
using System;
using System.Collections.Generic;

namespace QUAREVIA.SymbolSearch.Client
{
    internal sealed class CategoryCache : ISerializable
    {
        private SearchConditionsResponse _response;
        private IDictionary<int, CategoryMetadata> _categories;

        /// <summary>
        /// Leaves both fields null. Only Deserialize makes the instance usable, which is how the
        /// cache file is read back.
        /// </summary>
        public CategoryCache() { }

        public CategoryCache(SearchConditionsResponse response)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(response, "response");
            // The timestamp is sent back to the server as the categories' last-modification time,
            // so it must already be in UTC.
            QUAREVIAUtils.Verify(response.CategoriesModificationTime.Kind == DateTimeKind.Utc,
                "CategoriesModificationTime is expected to be of UTC kind");

            _response = response;
            createCategoriesDictionary();
            fillParentAndChildCategories();
        }

        public DateTime UtcTimestamp
        {
            get { return _response.CategoriesModificationTime; }
        }

        public IDictionary<int, CategoryMetadata> Categories
        {
            get { return _categories; }
        }

        public IBitWriter Serialize(byte version)
        {
            var writer = new BitWriter();
            writer.WriteByte(ClientBiz.SERIALIZATION_VERSION_CATEGORY_CACHE);
            writer.WriteByteArray(_response.Serialize(version).Bytes);
            return writer;
        }

        public void Deserialize(byte version, IBitReader reader)
        {
            var categoryCacheSerializationVersion = reader.ReadByte();
            // A file written with any other cache version is refused here, and nothing is read
            // past this byte.
            QUAREVIAUtils.Verify(categoryCacheSerializationVersion == ClientBiz.SERIALIZATION_VERSION_CATEGORY_CACHE,
                "Invalid category cache version: {0}.", categoryCacheSerializationVersion);
            _response = new SearchConditionsResponse(version, reader);
            createCategoriesDictionary();
            // Parent and child links are rebuilt when loading from disk. The response
            // constructor path does the same.
            fillParentAndChildCategories();
        }

        /// <summary>
        /// Links each category that has a ParentCategoryId to the parent found in the dictionary,
        /// and the parent lists it as a child. A category that names itself as parent, or names an
        /// id not in the dictionary, stays unlinked and is only logged. Categories without a parent
        /// id are roots and are skipped.
        /// </summary>
        private void fillParentAndChildCategories()
        {
            if (_categories == null)
            {
                return;
            }
            foreach (CategoryMetadata category in _categories.Values)
            {
                if (category.ParentCategoryId != null)
                {
                    if (category.CategoryId != category.ParentCategoryId.Value)
                    {
                        CategoryMetadata parentCategory;
                        if (_categories.TryGetValue(category.ParentCategoryId.Value, out parentCategory))
                        {
                            category.SetParentCategory(parentCategory);
                            parentCategory.AddChildCategory(category);
                            continue;
                        }
                    }
                    Log.Warn("Couldn't set parent for category {0}. Parent category {1} wasn't found.", category.CategoryId,
                        category.ParentCategoryId);
                }
            }
        }

        /// <summary>
        /// Rebuilds the index from scratch on each call. Dictionary.Add throws on a repeated
        /// CategoryId, so the response must carry unique ids.
        /// </summary>
        private void createCategoriesDictionary()
        {
            _categories = new Dictionary<int, CategoryMetadata>();
            foreach (CategoryMetadata category in _response.Categories)
            {
                _categories.Add(category.CategoryId, category);
            }
        }
    }
}
