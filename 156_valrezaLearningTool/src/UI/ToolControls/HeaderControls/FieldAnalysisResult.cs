/*
 * Holds one row of the field statistic grid: a label, a numeric value and the color used to draw
 * the label. The grid binds a list of these rows and custom-draws the Name cell in Color.
 */
using System.Drawing;

namespace valreza.LearningTool.UI.ToolControls.HeaderControls
{
    public class FieldAnalysisResult
    {
        #region [--- members ---]

        private string _name;
        private double _anzahl;
        private Color _color;


        #endregion [--- members ---]

        #region [--- Constructor ---]

        public FieldAnalysisResult(string name, double anzahl, Color color)
        {
            _name = name;
            _anzahl = anzahl;
            _color = color;
        }

        #endregion [--- Constructor ---]

        #region [--- Properties ---]

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public double Anzahl
        {
            get { return _anzahl; }
            set { _anzahl = value; }
        }


        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        #endregion [--- Properties ---]

        /// <summary>
        /// Returns the name and Anzahl only, for example "Name: Gesamt, Anzahl: 12"; Color is left
        /// out.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: {0}, Anzahl: {1}", Name, Anzahl);
        }
    }
}
