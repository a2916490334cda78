/*
 * Description and category attributes that treat their constructor string as a resource key and
 * resolve it through ResourceHelper.
 */
using System;
using System.ComponentModel;
using System.Resources;

namespace WeifenLuo.WinFormsUI.Docking
{
    [AttributeUsage(AttributeTargets.All)]
    sealed internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Marks that the key has been looked up, so the localized text is cached and not looked up
        /// again.
        /// </summary>
        bool m_initialized;

        public LocalizedDescriptionAttribute(string key)
            : base(key)
        {
        }

        public override string Description
        {
            get
            {
                if (!m_initialized)
                {
                    // Until the first lookup, base.Description still holds the key. After it, the
                    // base holds the localized text, which is why the flag blocks a second lookup
                    // with the wrong key.
                    string description = base.Description;
                    DescriptionValue = ResourceHelper.GetString(description);
                    // A missing resource becomes an empty description rather than the key, and it
                    // is cached as well.
                    if (DescriptionValue == null)
                        DescriptionValue = string.Empty;
                    m_initialized = true;
                }

                return DescriptionValue;
            }
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    sealed internal class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string key)
            : base(key)
        {
        }

        /// <summary>
        /// CategoryAttribute calls this to localize the key; a null result makes the category keep
        /// the raw key.
        /// </summary>
        protected override string GetLocalizedString(string key)
        {
            return ResourceHelper.GetString(key);
        }
    }
}
