/*
 * Holds a property's allowed range as untyped Bottom and Up objects, along with a Type, a format
 * string and two flags. TimeConverter reads this attribute and casts Bottom and Up to double to
 * clamp parsed text, so on its properties both must be boxed doubles. The constructors differ only
 * in which of format, loop and formatAffectInternal they set; the rest keep their field defaults.
 */
using System;
using System.Windows.Forms.Design;

namespace RaltaLia.Settings
{
    internal class ValidationAttribute : Attribute
    {
        private object bottom;
        private object up;
        private Type type;
        /// <summary>
        /// Defaults kept by any constructor that omits the matching argument: empty format, looping
        /// on, formatAffectInternal on.
        /// </summary>
        private string format = "";
        private bool loopStep = true;
        private bool formatAffectInternal = true;
        /// <summary>
        /// bottom and up are stored as given, with no check against type or against each other.
        /// </summary>
        public ValidationAttribute(Type type, object bottom, object up)
        {
            this.type = type;
            this.bottom = bottom;
            this.up = up;
        }
        public ValidationAttribute(Type type, object bottom, object up, bool loop)
        {
            this.type = type;
            this.bottom = bottom;
            this.up = up;
            this.loopStep = loop;
        }
        public ValidationAttribute(Type type, object bottom, object up, string format)
        {
            this.type = type;
            this.bottom = bottom;
            this.up = up;
            this.format = format;
        }
        public ValidationAttribute(Type type, object bottom, object up, string format, bool loop)
        {
            this.type = type;
            this.bottom = bottom;
            this.up = up;
            this.format = format;
            this.loopStep = loop;
        }
        public ValidationAttribute(Type type, object bottom, object up, string format, bool loop, bool formatAffectInternal)
        {
            this.type = type;
            this.bottom = bottom;
            this.up = up;
            this.format = format;
            this.loopStep = loop;
            this.formatAffectInternal = formatAffectInternal;
        }
        /// <summary>
        /// Typed as object so any value kind fits; readers must cast to the concrete type.
        /// </summary>
        public object Bottom
        {
            get { return this.bottom; }
            set { this.bottom = value; }
        }
        public object Up
        {
            get { return this.up; }
            set { this.up = value; }
        }
        public Type Type
        {
            get { return this.type; }
            set { this.type = value; }
        }
        public string Format
        {
            get { return this.format; }
            set { this.format = value; }
        }
        public bool LoopStep
        {
            get { return this.loopStep; }
            set { this.loopStep = value; }
        }
        public bool FormatAffectInternal
        {
            get { return this.formatAffectInternal; }
            set { this.formatAffectInternal = value; }
        }
    }
}
