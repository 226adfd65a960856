/*
 * Holds euro rates per hour and per AW for three classes and a lack class, plus a lack material
 * percent. Every WorkContainer field starts as a new instance, so a fresh container reads all
 * rates as zero rather than null.
 */
using System;

namespace valreza.Gutachten.Gutachten.Domain
{
    /// <summary>
    /// The repository stores this whole object as a byte array from ToByteArray in one column and
    /// restores it with ToObject and a cast.
    /// </summary>
    [Serializable]
    public class SVSContainer
    {
        private WorkContainer _class3 = new WorkContainer();
        private WorkContainer _class2 = new WorkContainer();
        private WorkContainer _class1 = new WorkContainer();
        private WorkContainer _classLack = new WorkContainer();

        public WorkContainer Class1
        {
            get { return _class1; }
            set { _class1 = value; }
        }
        public WorkContainer Class2
        {
            get { return _class2; }
            set { _class2 = value; }
        }
        public WorkContainer Class3
        {
            get { return _class3; }
            set { _class3 = value; }
        }
        public WorkContainer ClassLack
        {
            get { return _classLack; }
            set { _classLack = value; }
        }

        decimal _lackMaterialPercent;
        public decimal LackMaterialPercent
        {
            get { return _lackMaterialPercent; }
            set { _lackMaterialPercent = value; }
        }
    }

    /// <summary>
    /// One class's pair of rates; both stay 0 until set.
    /// </summary>
    [Serializable]
    public class WorkContainer
    {
        decimal _euroPerHour;
        public decimal EuroPerHour
        {
            get { return _euroPerHour; }
            set { _euroPerHour = value; }
        }

        decimal _euroPerAw;
        public decimal EuroPerAw
        {
            get { return _euroPerAw; }
            set { _euroPerAw = value; }
        }
    }
}
