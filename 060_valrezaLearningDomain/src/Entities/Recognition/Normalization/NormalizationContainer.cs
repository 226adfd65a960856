/*
 * Holds a named, ordered list of normalization steps together with the string state of a run: the
 * original Input, the Current intermediate value, the final Result and how many steps have run.
 * Completion is derived rather than stored, by comparing ExecutedSteps with the step count. Clone
 * builds a new container from the run state and fills its own list with each step's Clone result.
 * It leaves Name and TestValue unset. NormalizationKeys only exposes two static strings.
 */
using System;
using System.Collections.Generic;
using valreza.Learning.Domain.Entities.Recognition.Normalization.Steps;

namespace valreza.Learning.Domain.Entities.Recognition.Normalization
{
    public class NormalizationContainer : EntityBase, ICloneable
    {
        #region Fields
        private List<NormalizationStep> _steps = new List<NormalizationStep>();
        private string _testValue;
        #endregion

        #region Constants
        public const int NoNormalisationId = -1;
        public const int ParentNormalisationId = 0;
        #endregion

        #region Properties
        public string Name { get; set; }

        public List<NormalizationStep> Steps
        {
            get { return this._steps; }
            set { this._steps = value; }
        }

        public string Input { get; set; }

        public string Current { get; set; }

        public string Result { get; set; }

        public int ExecutedSteps { get; set; }

        public bool IsFinished
        {
            // Finished once ExecutedSteps reaches or passes the step count: with 3 steps and 2
            // executed it is false, and an empty list with 0 executed is already true.
            get { return this._steps.Count <= this.ExecutedSteps; }
        }

        public string TestValue
        {
            get { return this._testValue; }
            set { this._testValue = value; }
        }
        #endregion

        #region IClonable

        public object Clone()
        {
            // Name and TestValue are not carried over, so the clone's ToString returns null until
            // a name is assigned.
            NormalizationContainer clone = new NormalizationContainer()
            {
                Input = this.Input,
                Current = this.Current,
                Result = this.Result,
                ExecutedSteps = this.ExecutedSteps
            };

            foreach (NormalizationStep step in this.Steps)
            {
                // The clone gets a fresh list, so adding or removing steps on one container leaves
                // the other's list unchanged; an element whose Clone result is not a
                // NormalizationStep is added as null by the as cast.
                clone.Steps.Add(step.Clone() as NormalizationStep);
            }

            return clone;
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            return this.Name;
        }
        #endregion
    }

    public class NormalizationKeys
    {
        #region Fields
        public static string NormalizationContainerRootNode = "normalization";

        public static string NormalizationContainerNodeName = "name";
        #endregion

        #region Constructor
        public NormalizationKeys()
        {
        }
        #endregion
    }
}
