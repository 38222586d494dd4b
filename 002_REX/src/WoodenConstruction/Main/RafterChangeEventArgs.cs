using REX.WoodenConstruction.Enums;
using REX.WoodenConstruction.Main.ConcreteElements;
using System;

namespace REX.WoodenConstruction.Main
{
    /// <summary>
    /// Класс для описания переменов элемента
    /// </summary>
    internal class RafterChangeEventArgs : EventArgs
    {
        /// <summary>
        /// Стропило
        /// </summary>
        internal RafterPosition Rafter { get; private set; }

        /// <summary>
        /// Состояние
        /// </summary>
        internal ElementState State { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="rafter">Стропило</param>
        /// <param name="state">Состояние</param>
        internal RafterChangeEventArgs(RafterPosition rafter, ElementState state)
        {
            // Both properties have private setters, so a rafter and its state stay fixed once the
            // event is raised.
            this.State = state;
            this.Rafter = rafter;
        }
    }
}
