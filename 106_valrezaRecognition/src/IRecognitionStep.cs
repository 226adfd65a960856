namespace valreza.Recognition
{
	using System.Collections.Generic;
	using valreza.AF.Common.PageOcr;
	using valreza.CaptureThis.Common.Recognition;
	using valreza.Learning.Domain.ValueObjects.Recognition;
	using valreza.Recognition.Improvements;
	
	/// <summary>
	/// One recognition step for a field or line items. Process runs it, and conditions gate it.
	/// Improve and Validate refine the results; RecognitionSteps and LineitemSteps hold nested
	/// steps.
	/// </summary>
	public interface IRecognitionStep : IRecognitionObject
	{
		/// <summary>
		/// Returns an int status; timings go into timeResults.
		/// </summary>
		int Process(ScriptTimeResult timeResults);

		List<RecognitionResult[]> FinalResults
		{
			get;
			set;
		}

		/// <summary>
		/// Determines whether the specified condition is met.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the specified condition is met; otherwise, <c>false</c>.
		/// </returns>
		bool CheckCondition();

		/// <summary>
		/// Determines if the condition of the specified index is met.
		/// </summary>
		/// <param name="index">The index of the condition in the <see cref="ICondition"/> collection.</param>
		/// <returns>
		/// 	<c>true</c> if the condition at the specified index is met; otherwise, <c>false</c>.
		/// </returns>
		bool CheckCondition(int index);

		/// <summary>
		/// Whether the step produced an accepted result.
		/// </summary>
		bool Succeed
		{
			get; 
			set;
		}

		/// <summary>
		/// Gets or sets the condition.
		/// </summary>
		/// <value>The condition.</value>
		object Condition
		{
			get;
			set;
		}

		bool GetMultiResults
		{
			get;
			set;
		}
		
		ImprovementResult Improve();


		/// <summary>
		/// Whether the step must produce a result.
		/// </summary>
		bool Required
		{
			get;
			set;
		}

		/// <summary>
		/// Which pages to search, as flags.
		/// </summary>
		EMultiPageSearchType MultiPageSearch
		{
			get;
			set;
		}
		
		/// <summary>
		/// Gets or sets the steps to process for a field or a linelevel run.
		/// </summary>
		/// <value>The recognition steps.</value>
		List<IRecognitionStep> RecognitionSteps
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the linelevel steps to process.
		/// </summary>
		/// <value>The steps.</value>
		List<IRecognitionStep> LineitemSteps
		{
			get;
			set;
		}

		string ItemName
		{
			get;
			set;
		}

		object Improvement
		{
			get;
			set;
		}

		object Validation
		{
			get;
			set;
		}

		ValidationResult Validate();
		
		object[] RegionCreators
		{
			get;
			set;
		}

		/// <summary>
		/// Index into RegionCreators.
		/// </summary>
		int RegionIndex
		{
			get;
			set;
		}

		string LinkedRunFieldNode
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name of the script.
		/// </summary>
		/// <value>The name of the script.</value>
		string ScriptName { get; set; }
	}
}
