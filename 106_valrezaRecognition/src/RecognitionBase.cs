using System;
using System.Collections.Generic;
using System.Linq;
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.Logging;
using valreza.AF.Common.PageOcr;
using valreza.CaptureThis.Common.Recognition;
using valreza.CaptureThis.Common.Tools;
using valreza.Learning.Core;
using valreza.Recognition.CodeAnalyzer;
using valreza.Recognition.Conditions;
using valreza.Recognition.Exceptions;
using valreza.Recognition.Improvements;
using valreza.Recognition.Regions;
using valreza.Recognition.ResultSorter;
using valreza.Recognition.RuleProvider;
using valreza.Recognition.Validation;
using valreza.Recognition.Configuration;
using valreza.AF.Common.Attributes;
using valreza.Recognition.Attributes;

namespace valreza.Recognition
{
  /// <summary>
  /// This A&C base class holds those properties that are used by all A&C script classes, including
  /// recognition properties and paramters, building the result array and calling the defined feedback
  /// call back method. 
  /// </summary>
  [Serializable()]
  public abstract class RecognitionBase : RecognitionObjectBase, IRecognitionStep
  {
    [NonSerialized]
    private static readonly ILog _log = LogManager.GetLogger(typeof(RecognitionBase));


    public string ScriptName
    {
      get;
      set;
    }

    /// <summary>
    /// Capture This specific call back method delegate required for feedback at runtime.
    /// </summary>
    /// <param name="results"></param>
    /// <param name="file"></param>
    /// <param name="message"></param>
    /// <param name="state"></param>
    /// <param name="complete"></param>
    public delegate void FeedbackDelegate(Dictionary<string, RecognitionResult> results, string file, string message, RecognitionState state, bool complete); 
    
    private RecognitionState lastState = RecognitionState.Unknown;

    /// <summary>
    /// Marks every result and its linked OCR item as recognized. A null result array is skipped,
    /// but a null element inside an array would throw.
    /// </summary>
    public void SetToRecognized(List<RecognitionResult[]> results)
    {
      if (results != null && results.Count > 0)
      {
        foreach (RecognitionResult[] res in results)
        {
          if (res != null)
          {
            foreach (RecognitionResult result in res)
            {
              result.Recognized = true;

              if (result.LinkedOcrItem != null)
                result.LinkedOcrItem.Recognized = true;
            }
          }
        }
      }
    }

    [System.ComponentModel.Browsable(false)]
    public override MultiPageResultReader OcrResults
    {
      get { return base.OcrResults; }
      // New OCR input clears Succeed, so a success flag from earlier input is not carried over.
      set 
      {
        base.OcrResults = value;
        succeed = false;
      }
    }

    private string ocrFile;
    /// <summary>
    /// The name of the ocr file is always set by the core. It represents the path + filename of the ORL file.
    /// </summary>
    public string OcrFile
    {
      get { return ocrFile; }
      set { ocrFile = value; }
    }

    private FeedbackDelegate feedback;
    /// <summary>
    /// The feedback delegate is always set by the AF-core and needs not to be altered.
    /// </summary>
    public FeedbackDelegate Feedback
    {
      get { return feedback; }
      set { feedback = value; }
    }

    /// <summary>
    /// Always logs and traces first. OutOfMemoryException only triggers a collection and is
    /// swallowed. Other exceptions are swallowed only if the exception callback takes them.
    /// Otherwise an empty policy wraps the exception with AbortProcessing, and any other policy
    /// rethrows it, which loses the original stack trace.
    /// </summary>
    public override void HandleException(Exception ex, string policy, bool cleanUp)
    {
      _log.Error(ex);
      WriteTrace(ex.Message);
      WriteTrace(ex.StackTrace);

      if(cleanUp)
        CleanUp();

      if (ex.GetType() == typeof(OutOfMemoryException))
        GarbageCollectorHelper.Collect(false);
      else
      {
        string exTxt = BuildExceptionText(ex, string.Empty);
        if (StartExceptionCallback(ex))
          return;
        else
        {
          if (string.IsNullOrEmpty(policy))
            throw new ProcessScriptException(exTxt, ex, ExceptionHandlingDefaultActions.AbortProcessing);
          else
            throw ex;
        }
      }
    }

    /// <summary>
    /// Joins the messages of the exception and its inner exceptions with newlines. It stops going
    /// deeper once a message already appears in the text, which avoids repeating the same message.
    /// </summary>
    private string BuildExceptionText(Exception ex, string text)
    {
      if (ex != null)
      {
        if (text == null)
          text = string.Empty;

        if (text.IndexOf(ex.Message) == -1)
        {
          if (!string.IsNullOrEmpty(text))
            text += Environment.NewLine;

          text += ex.Message;

          if (ex.InnerException != null)
            text = BuildExceptionText(ex.InnerException, text);
        }
      }
      return text;
    }

    /// <summary>
    /// Maps the step position to progress rounded down in steps of 10. For example, 3 steps at
    /// index 2 gives 66.67, which floors to 66 and becomes 60. Reaching 100 resets lastState so the
    /// next run reports again. The cast assumes RecognitionState has members at these values.
    /// </summary>
    private RecognitionState getRecognitionState(int currentIndex)
    {
      RecognitionState result;
      try
      {
        if (recognitionSteps == null || recognitionSteps.Count == 0) return RecognitionState.Percent100;
        int numSteps = recognitionSteps.Count;
        double percentPerStep = (100.0 / numSteps);
        double currentState = percentPerStep * currentIndex;
        int floorInt = (int)Math.Floor(currentState);
        int floorRounded = (floorInt / 10) * 10;
        result = (RecognitionState)floorRounded;
        if (floorRounded == 100) lastState = RecognitionState.Unknown;
      }
      catch  
      {
        lastState = RecognitionState.Unknown;
        result = RecognitionState.Error;
      }
      return result;
    }


    /// <summary>
    /// Exceptions thrown by the feedback handler are swallowed so that reporting never stops
    /// recognition.
    /// </summary>
    public void StartCallback(bool complete)
    {
      StartCallback(complete, RecognitionState.Unknown);
    }

    public void StartCallback(bool complete, RecognitionState state)
    {
      if (feedback != null)
      {
        try
        {
          string itemName = this.ItemName;
          feedback(this.CreateResults(), ocrFile, itemName + " processed", state, complete);
        }
        catch { }
      }
    }
    /// <summary>
    /// Returns true only when a handler exists and ran without throwing. The handler gets a new
    /// exception that carries only the message with a prefix, and the inner exception is dropped.
    /// </summary>
    public override bool StartExceptionCallback(Exception ex)
    {
      if (ExeptionDelegate != null)
      {
        try
        {
          System.Exception exex = new System.Exception("Valreza:" + ex.Message);
          string exSource = "Error in " + this.GetType().ToString() + ";" + this.ItemName;
          ExeptionDelegate(exex, ocrFile, exSource);
          return true;
        }
        catch
        { 
        }
      }
      return false;
    }


    /// <summary>
    /// Sends feedback only when the rounded state has changed, which limits callbacks to about one
    /// per 10 percent.
    /// </summary>
    public void StartCallback(bool complete, int index)
    {
      if (feedback != null)
      {
        try
        {
          string itemName = this.ItemName;
          RecognitionState state = getRecognitionState(index);
          if (state != lastState)
          {
            lastState = state;
            feedback(this.CreateResults(), ocrFile, itemName + " processed", state, complete);
          }
        }
        catch { }
      }
    }

    private Dictionary<string, RecognitionResult> CreateResults()
    {
      if (_results != null && _results.Fields != null)
        return _results.Fields;

      return null;
    }

    public void SetGroups()
    {
      if (finalResult != null)
      {
        foreach (RecognitionResult[] res in finalResult)
        {
          if (res != null)
          {
            foreach (RecognitionResult result in res)
            {
              result.Groupname = ItemName;
            }
          }
        }
      }
    }

    /// <summary>
    /// The improvement result is thrown away, and this method always returns null.
    /// </summary>
    public ImprovementResult Improve()
    {
      if (Improvement != null)
      {
        improvement.PreSetRecognitionObjects(this);
        var imprResult = improvement.Improve(this.finalResult);
        improvement.PostSetRecognitionObjects(this);
      }
      return null;
    }

    /// <summary>
    /// The final results are handed over before PreSet, so the validation sees them during
    /// Validate. Returns null when no validation is set.
    /// </summary>
    public ValidationResult Validate()
    {
      if (validation != null)
      {
        validation.FinalResults = finalResult;
        validation.PreSetRecognitionObjects(this);
        var valResult = this.validation.Validate();
        validation.PostSetRecognitionObjects(this);
        
        return valResult;
      }
      return null;
    }

    IValidation validation = null;
    /// <summary>
    /// Property for selecting the validation object. Validation objects are used for setting an empty
    /// foreseen result to recognized or not recognized. 
    /// </summary>
    /// <exclude/>
    [System.ComponentModel.Browsable(true)]
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.ObjectConfiguration), "Validation", "", "specify the field validation", 0, typeof(IValidation))]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public virtual object Validation
    {
      get { return validation; }
      // The as casts here and in the other object setters turn an assignment of the wrong type
      // into null without raising an error.
      set { validation = value as IValidation; }
    }

    valreza.Recognition.Improvements.IImprove improvement = null;
    /// <summary>
    /// The improvement object is used for calculating the general probability of success for the script. In general
    /// this gives an indication if the recognition process has been accurate or not.
    /// </summary>
    /// <exclude/>
    [System.ComponentModel.Browsable(true)]
    [SerializeToScript(null, false)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public virtual object Improvement
    {
      get { return improvement; }
      set { improvement = value as IImprove; }
    }

    /// <summary>
    /// Call this method of the script to process the recognition process without an been given predefined
    /// ocr results (ocrlines). Please refer to the Designer Documentation for more details.
    /// </summary>
    /// <param name="timeResults"></param>
    public virtual int Process(ScriptTimeResult timeResults)
    {
      return 0;
    }

    bool required = true;
    /// <summary>
    /// The required flag is always set to true. If a script group was not required but nothing
    /// is recognized, the core will set the validation to true, even if no field is recognized. This
    /// avoids unnecessary writes into the database script. If this flag is set, the database script
    /// will always be written and from the A&C scripting it is guaranteed, that the resultset is
    /// filled with the foreseen group results.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [SerializeToScript(null, false)]
    public bool Required
    {
      get { return required; }
      set { required = value; }
    }

    [ShowTestResultsAttribute("Group results", false)]
    protected List<RecognitionResult[]> showResults = null;

    /// <summary>
    /// This is the final results. All called recognition (single or multiple) put their results into
    /// to a field. Evaluation of the validation result, the condition and the status bar estimation
    /// will be done after the foreseen results are set. 
    /// </summary>
    protected List<RecognitionResult[]> finalResult = new List<RecognitionResult[]>();


    [System.ComponentModel.Browsable(false)]
    public List<RecognitionResult[]> FinalResults
    {
      get { return finalResult; }
      set { finalResult = value; }
    }

    /// <summary>
    /// The first call hands over this step's list itself, not a copy. Later calls append to it.
    /// This means a parent's list can end up holding entries from several child steps.
    /// </summary>
    private void DoSetPreRecognizedResults(IRecognitionStep step)
    {
      if (step.SetPreRecognizedResults)
      {
        if (step.PreReconizedResults == null)
          step.PreReconizedResults = this.FinalResults;
        else
        {
          if (FinalResults != null)
          {
            step.PreReconizedResults.AddRange(FinalResults);
          }
        }
      }
    }

    private bool IsSupplierGroup()
    {
      if (ItemName == "Supplier/Reciever")
        return true;

      return false;
    }


    private string name = "";
    /// <summary>
    /// This is the name of the script group. The name is shown in the configuration program.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [SerializeToScript(null, false)]
    public virtual string ItemName
    {
      get { return name; }
      set { name = value; }
    }

    EMultiPageSearchType multiPageSearch = EMultiPageSearchType.normal;
    /// <summary>
    /// With this property you have influence on the control of the search within multi page documents. This
    /// overwrites possible freeform recognition settings which are introduced within the recognition
    /// templates.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [SerializeToScript(null, false)]
    public virtual EMultiPageSearchType MultiPageSearch
    {
      get { return multiPageSearch; }
      set { this.multiPageSearch = value; }
    }

    ICondition condition = null;
    /// <summary>
    /// The condition object is selected within this property. The condition object is defining whether
    /// the recognition process is started or not.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public virtual object Condition
    {
      get { return condition; }
      set { this.condition = value as ICondition; }
    }

    bool succeed = false;
    /// <summary>
    /// This property is set automatically by the A&C core. It tells, whether the validation object set the
    /// validation result to true or false. If you want to have the validation not to be estimated, set in the
    /// xml property the validation flag with true. This will set the validation result to 0. If the field was 
    /// not found, the result remains always true. Otherwise estimation is done based on the validation.
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    public bool Succeed
    {
      get { return succeed; }
      set { succeed = value; }
    }

    private bool getMultiResults;
    /// <summary>
    /// This property is internally used, whether the script group should return the first result only or
    /// multiple result to the recognition class.
    /// </summary>
    [System.ComponentModel.Browsable(true)]
    [ShowConfiguration(typeof(valreza.Recognition.ConfigurationForms.BooleanConfiguration), "Special", "", "Try to get multiple results:", 0)]
    [SerializeToScript(null, false)]
    public virtual bool GetMultiResults
    {
      get { return getMultiResults; }
      set { getMultiResults = value; }
    }


    private List<IRecognitionStep> recognitionSteps = new List<IRecognitionStep>();
    /// <summary>
    /// This is the list of recognition steps. This means, all script objects that are derived from
    /// the RecognitionBase class. 
    /// </summary>
    [System.ComponentModel.Browsable(false)]
    [SerializeToScript(null, true)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public List<IRecognitionStep> RecognitionSteps
    {
      get { return recognitionSteps; }
      set { recognitionSteps = value; }
    }

    private List<IRecognitionStep> lineitemSteps = new List<IRecognitionStep>();
    public List<IRecognitionStep> LineitemSteps
    {
      get { return lineitemSteps; }
      set { lineitemSteps = value; }
    }


    #region AC Specific methods for registering the recognition parents
    /// <summary>
    /// The order matters here. Results go to the parent first and are kept for test display, and
    /// only after that is finalResult set to null. Clearing first would pass on nothing.
    /// </summary>
    public override bool PostSetRecognitionObjects(IRecognitionObject parent)
    {
      succeed = false;

      DoSetPreRecognizedResults(parent as IRecognitionStep);

      if (Testmode)
        showResults = this.finalResult;

      finalResult = null;

      return base.PostSetRecognitionObjects(parent);
    }

    public override bool PreSetRecognitionObjects(IRecognitionObject parent)
    {
      IRecognitionStep parentStep = parent as IRecognitionStep;
      if (parentStep != null)
      {
        // A child inherits its parent's region creators only when the parent has some, but it
        // always takes the parent's region index.
        if (parentStep.RegionCreators != null)
          RegionCreators = parentStep.RegionCreators;
        regionIndex = parentStep.RegionIndex;
      }
      return base.PreSetRecognitionObjects(parent);
    }

    #endregion

    #region Dispose, CleanUp

    /// <summary>
    /// The exact type checks mean that subclasses of these groups skip the cleanup of their
    /// specific parts.
    /// </summary>
    public override void CleanUp()
    {
      if (recognitionSteps != null)
      {
        foreach (var step in recognitionSteps)
        {
          step.CleanUp();
        }
      }
      if (GetType() == typeof(CodeGroup))
      {
        CodeGroup cg = this as CodeGroup;
        if (cg.RegionCreator != null)
          (cg.RegionCreator as IRegionCreator).CleanUp();
        if (cg.Analyzer != null)
          (cg.Analyzer as ICodeAnalyzer).CleanUp();
      }
      if (GetType() == typeof(RecognitionGroup))
      {
        valreza.Recognition.RecognitionGroup rg = this as valreza.Recognition.RecognitionGroup;
        if (rg.ResultSorter != null)
          (rg.ResultSorter as IResultSorter).CleanUp();
        if (rg.Rules != null)
        {
          foreach (var rule in rg.Rules)
          {
            rule.CleanUp();
          }
        }
      }
      if (GetType() == typeof(RecognitionField))
      {
        RecognitionField rf = this as RecognitionField;
        if (rf.FieldValidator != null)
          (rf.FieldValidator as IRecognitionObject).CleanUp();
        if (rf.RegionCreator != null)
          (rf.RegionCreator as valreza.Recognition.Regions.IRegionCreator).CleanUp();
      }
      if (GetType() == typeof(WordConnectionGroup))
      {
        WordConnectionGroup wog = this as WordConnectionGroup;
        if (wog.ResultSorter != null)
          (wog.ResultSorter as valreza.Recognition.ResultSorter.IResultSorter).CleanUp();

        if (wog.Rules != null)
        {
          foreach (var rule in wog.Rules)
          {
            rule.CleanUp();
          }
        }
      }

      if (condition != null)
        condition.CleanUp();
      if (validation != null)
        validation.CleanUp();
      if (improvement != null)
        improvement.CleanUp();

        Parent = null;
      // finalResult is cleared before FinalResults is read further down, so that later check is
      // always false.
      finalResult = null;

      base.CleanUp();

      if (Results != null)
        Results.Clear();
      if (FinalResults != null)
        FinalResults.Clear();
      if (OcrResults != null)
        OcrResults.Clear();
      PageResult = null;
    }
    #endregion

    private object[] regionCreators;
    /// <summary>
    /// The regions creator property is used for recognizing subordinated sub set of recognition
    /// objects. They will then only work on a filled region. This allows a better segmentation
    /// of various subordinated fields of the script at this level and prevents cross section
    /// recognitions.
    /// </summary>
    [SerializeToScript(null, false)]
    [Configurable(ConfigurationType.ConfigurationObject)]
    public virtual object[] RegionCreators
    {
      get { return regionCreators; }
      set { regionCreators = value; }
    }

    private int regionIndex;
    public int RegionIndex
    {
      get { return regionIndex; }
      set { regionIndex = value; }
    }

    private string linkedRunFieldNode;
    public string LinkedRunFieldNode
    {
      get { return linkedRunFieldNode; }
      set { linkedRunFieldNode = value; }
    }


    public string ImageFileName
    {
      get;
      set;
    }


    /// <summary>
    /// The enable switches in the configuration apply only to a ScriptProcessor directly under the
    /// main script. The group named "Positionsdaten" always runs. With both recognition switches
    /// off, every other group is skipped.
    /// </summary>
    public virtual bool CheckCondition()
    {
      //Check for disabled fields/groups defined in Configuration
      if (Configuration != null && Configuration.MainManager != null && this.GetType() == typeof(ScriptProcessor))
      {
        ScriptProcessor mainScript = FindMainScriptProcessor();

        if (Parent == mainScript)
        {
          if (ItemName == "Positionsdaten")
          {
            return true; //For always enabled skipping all supplierrecognition and freeformrecognition configs
                         // This group is always excecuted, because it is not allocated to a supplier/group direktly
          }

          if (!Configuration.EnableSupplierRecognition &&
            !Configuration.EnableFreeForm)
          {
            return false;
          }

            if (IsSupplierGroup())
          {
            if (Configuration.EnableSupplierRecognition)
              return true;

            return false;
          }
          else if(ItemName != "invoice script")
          {
            if (Configuration.EnableFreeForm)
              return true;
            return false;
          }
        }
      }
      if (!string.IsNullOrEmpty(linkedRunFieldNode) && Configuration != null && Configuration.FieldNodes != null)
      {
        RunFieldNode fnode = Configuration.FieldNodes.FirstOrDefault(c => c.Name == linkedRunFieldNode);
        if (fnode != null && (!fnode.Enabled))
        {
          if (Testmode)
            this.AddDetail("Field disabled in configuration", null);
          
          return false;
        }
        // If a node is found while a page result is present, the step is skipped whenever the node
        // has no linked document types.
        if(fnode != null && PageResult != null)
        {
            if (fnode.LinkedDoctypes == null)
                return false;
        }
        
      }

      if (condition != null)
      {
        condition.PreSetRecognitionObjects(this);
        bool c = condition.CheckCondition();
        condition.PostSetRecognitionObjects(this);

        if (Testmode)
        {
          if (c)
            this.AddDetail("Condition is valid", null);
          else
            this.AddDetail("Condition is not valid", null);
        }

        return c;
      }
      return true;
    }

    /// <summary>
    /// Index 0 marks the first pass, so any pre recognized results gathered before are reset there
    /// whether a condition is set or not.
    /// </summary>
    public virtual bool CheckCondition(int index)
    {
      if (condition != null)
      {
        condition.PreSetRecognitionObjects(this);

        if(index == 0 && SetPreRecognizedResults)
            PreReconizedResults = null;

        bool c = condition.CheckCondition();
        condition.PostSetRecognitionObjects(this);

        if (Testmode)
        {
          if (c)
            this.AddDetail("Condition is valid", null);
          else
            this.AddDetail("Condition is not valid", null);
        }

        return c;
      }
      else
      {
        if (index == 0 && SetPreRecognizedResults)
          PreReconizedResults = null;

        return true;
      }
    }

    public override string ToString()
    {
      // The script name is used when it is set, and the item name otherwise.
      string scn = this.ScriptName ?? ItemName; // This is the solution for the problem the name of the script configuration was not serialized by debug or userscript
      return "Script: " + scn;
    }

  }

}
