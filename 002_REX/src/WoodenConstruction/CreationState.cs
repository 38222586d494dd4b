using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace REX.WoodenConstruction
{
    /// <summary>
    /// Параметры элемента
    /// </summary>
    [Serializable()]
    public class CreationState
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="CreationState" />.
        /// </summary>
        public CreationState()
        {
            // Location is created up front so Start and End can be assigned without a null check;
            // Start and End stay null until set. Inside CreationState the name XYZ means the
            // nested serializable class below, not the Revit type, so Position holds only plain
            // doubles.
            Location = new Position();
        }

        /// <summary>
        /// Положение элемента
        /// </summary>
        /// <remarks>
        /// Значения могут быть только в координатарх вида
        /// </remarks>
        [Serializable()]
        public class Position
        {
            /// <summary>
            /// Позиция начала элемента
            /// </summary>
            /// <remarks>
            /// Значения могут быть только в координатарх вида
            /// </remarks>
            public XYZ Start { get; set; }

            /// <summary>
            /// Позиция конца элемента
            /// </summary>
            /// <remarks>
            /// Значения могут быть только в координатарх вида
            /// </remarks>
            public XYZ End { get; set; }
        }

        /// <summary>
        /// Позиция объекта
        /// </summary>
        public Position Location { get; set; }

        /// <summary>
        /// ID элемента
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// ID элемента-родителя
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// Тип элемента-родителя
        /// </summary>
        public ElementType ParentType { get; set; }

        /// <summary>
        /// Построено в рамках
        /// </summary>
        [NonSerialized()]
        private List<FamilyInstance> _instances = new List<FamilyInstance>();

        /// <summary>
        /// Построенные в рамках данного состояния экземляры класса FamilyInstance
        /// </summary>
        internal List<FamilyInstance> Instances
        {
            // The backing list is NonSerialized, so the family instances built for this state are
            // not written with it; only ID, parent ID, parent type and Location are persisted.
            get { return _instances; }
        }

        /// <summary>
        /// Заменяет <see cref="C:Autodesk.Revit.DB.XYZ"/> для сохранения в файл данных
        /// </summary>
        [Serializable()]
        public class XYZ
        {
            /// <summary>
            /// Инициализирует новый экземпляр класса <see cref="CreationState:XYZ" />.
            /// </summary>
            public XYZ()
            { }

            /// <summary>
            /// Инициализирует новый экземпляр класса <see cref="CreationState:XYZ" />.
            /// </summary>
            /// <param name="x">X.</param>
            /// <param name="y">Y.</param>
            /// <param name="z">Z.</param>
            public XYZ(double x, double y, double z)
            {
                // Coordinates are stored as given, with no rounding or unit conversion; per the
                // remarks above they are view coordinates.
                X = x;
                Y = y;
                Z = z;
            }

            /// <summary>
            /// X-координата
            /// </summary>
            public double X { get; set; }

            /// <summary>
            /// Y-координата
            /// </summary>
            public double Y { get; set; }

            /// <summary>
            /// Z-координата
            /// </summary>
            public double Z { get; set; }
        }
    }
}
