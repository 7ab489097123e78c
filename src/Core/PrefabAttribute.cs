using System;

namespace QuavaRa
{
    /// <summary>
    /// Names the Resources prefab a SingletonMonoBehaviour is created from; such a singleton
    /// lives across scenes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PrefabAttribute : Attribute
    {
        #region Fields

        private readonly string _name;

        #endregion

        #region Constructors

        public PrefabAttribute(string name)
        {
            _name = name;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return _name; }
        }

        #endregion
    }
}
