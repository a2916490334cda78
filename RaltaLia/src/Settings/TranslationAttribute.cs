/*
 * Holds the keys for a property's category, name and description, the name of the strings class
 * that holds them, and a category order. The shorter constructors leave the keys they do not take
 * as empty strings and the order as 0. Nothing here resolves the keys; the values are only stored
 * and exposed through read-write properties.
 */
using System;
using System.Windows.Forms.Design;

namespace RaltaLia.Settings
{
    internal class TranslationAttribute : Attribute
    {
        /// <summary>
        /// Category order; only the five-argument constructor sets it, the others leave 0.
        /// </summary>
        private int order;
        private string stringsClass;
        private string categoryKey;
        private string nameKey;
        private string descriptionKey;

        /// <summary>
        /// Name key only: category and description keys become empty strings rather than null.
        /// </summary>
        public TranslationAttribute(string stringsClass, string nameKey)
        {
            this.categoryKey = "";
            this.nameKey = nameKey;
            this.descriptionKey = "";
            this.stringsClass = stringsClass;
            this.order = 0;
        }
        /// <summary>
        /// All three keys, with order left at 0.
        /// </summary>
        public TranslationAttribute(string stringsClass, string catKey, string nameKey, string descKey)
        {
            this.categoryKey = catKey;
            this.nameKey = nameKey;
            this.descriptionKey = descKey;
            this.stringsClass = stringsClass;
            this.order = 0;
        }
        public TranslationAttribute(string stringsClass, int categoryOrder, string categoryKey, string nameKey, string descKey)
        {
            this.order = categoryOrder;
            this.categoryKey = categoryKey;
            this.nameKey = nameKey;
            this.descriptionKey = descKey;
            this.stringsClass = stringsClass;
        }
        public int Order
        {
            get { return this.order; }
            set { this.order = value; }
        }
        public string StringsClass
        {
            get { return this.stringsClass; }
            set { this.stringsClass = value; }
        }
        public string CategoryKey
        {
            get { return this.categoryKey; }
            set { this.categoryKey = value; }
        }
        public string NameKey
        {
            get { return this.nameKey; }
            set { this.nameKey = value; }
        }
        public string DescriptionKey
        {
            get { return this.descriptionKey; }
            set { this.descriptionKey = value; }
        }
    }
}
