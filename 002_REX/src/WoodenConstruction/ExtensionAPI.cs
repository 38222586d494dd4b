/*
 * Provides the extension's API surface. ExtensionAPI creates one ExtensionAPIAutomation for the
 * same extension when it is constructed, and its Automation property hands out that instance. Both
 * classes reach the concrete extension by casting the base extension reference.
 */
using System;
using System.Collections.Generic;
using REX.Common;

namespace REX.WoodenConstruction
{
    /// <summary>
    /// API для работы с REX в части обработки и автоматизации обработки
    /// </summary>
    public class ExtensionAPIAutomation : REXExtensionObject, REX.API.IAutomation
    {
        public ExtensionAPIAutomation(REXExtension Ext)
            : base(Ext)
        { }

        /// <summary>
        /// Casts the shared base extension to Extension. If the extension passed to the constructor
        /// is of another type, this getter throws InvalidCastException.
        /// </summary>
        internal Extension ThisMainExtension
        {
            get { return (Extension)ThisExtension; }
        }

        #region IAutomation Members

        public int Compare(object st_element, object nd_element)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Execute(object element, string template)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsOwner(object element)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsValidTemplate(object element, string template)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IAutomation Members


        public int Compare(REX.API.REXElementData ElementData, REX.API.REXElementData CmpElementData)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public REX.API.REXElementData GetElementData(object Element)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsValidTemplate(REX.API.REXElementData ElementData, string Template)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IAutomation Members


        public int Execute(List<object> Element, string Template, bool Progress)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can sit beside the public Execute
        /// with the same parameters that returns int. Calls made through REX.API.IAutomation reach
        /// this member, and calls made on the class reach the int version.
        /// </summary>
        List<string> REX.API.IAutomation.Execute(List<object> Element, string Template, bool Progress)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Also explicit, so only callers holding the object as REX.API.IAutomation reach this
        /// single-element overload.
        /// </summary>
        List<string> REX.API.IAutomation.Execute(object Element, string Template)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }

    /// <summary>
    /// API для работы с расширением 
    /// </summary>
    public class ExtensionAPI : REXExtensionObject, API.IExtensionAPI
    {
        /// <summary>
        /// Функции автоматизации
        /// </summary>
        private ExtensionAPIAutomation AutomationRef;

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ExtensionAPI"/>.
        /// </summary>
        /// <param name="Ext">Расширение.</param>
        public ExtensionAPI(REXExtension Ext)
            : base(Ext)
        {
            // The automation object is built once, from the same extension, and kept for the
            // lifetime of this API object. Every read of Automation returns this same instance.
            AutomationRef = new ExtensionAPIAutomation(ThisExtension);
        }

        /// <summary>
        /// Основной класс расширения
        /// </summary>
        internal Extension ThisMainExtension
        {
            // Same cast as in the automation class. It throws InvalidCastException if the
            // extension is not an Extension.
            get { return (Extension)ThisExtension; }
        }

        #region IExtensionAPI Members

        /// <summary>
        /// API автоматизации управления расширением
        /// </summary>
        public API.IAutomation Automation
        {
            // Returns the instance created in the constructor, never a fresh one.
            get { return AutomationRef; }
        }

        /// <summary>
        /// API данных, передаваемых расширению
        /// </summary>
        public API.IReinforcement Reinforcement
        {
            // Callers receive null here, so any code reading Reinforcement must handle a null
            // value.
            get { return null; }
        }

        #endregion
    }
}
