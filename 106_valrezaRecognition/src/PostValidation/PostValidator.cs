using valreza.AF.Common;
using valreza.AF.Common.Attributes;
using System;

namespace valreza.Recognition.PostValidation
{
    /// <summary>
    /// This is the generic post validation object that holds all the post validations which
    /// have been created.
    /// </summary>
    public class PostValidator : RecognitionObjectBase
    {
		#region Fields

	    private object[] postValidations;

	    #endregion

		#region Property

		/// <summary>
		/// Property: Post Validations
		/// </summary>
		[SerializeToScript]
		public object[] PostValidations
		{
			get { return postValidations; }
			set { postValidations = value; }
		}

		#endregion

        /// <summary>
        /// Call Validate()
        /// </summary>
        public void Validate()
        {
			try
			{
				if (this.postValidations != null)
				{
					// Each check is prepared from this validator and then run; a check's own
					// errors are handled inside it, so later checks still run.
					foreach (object o in postValidations)
					{
						// Entries that are not PostValidationBase are ignored here and in the
						// release loop below.
						PostValidationBase pv = o as PostValidationBase;
						if (pv != null)
						{
							pv.PreSetRecognitionObjects(this);
							pv.Validate();
						}
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions raised here stop the remaining checks, but are logged instead of
				// propagated.
				this.HandleException(e);
			}
			finally
			{
				// Releases every check, including those never reached because of an earlier
				// exception.
				if (this.postValidations != null)
				{
					foreach (object o in postValidations)
					{
						if (o is PostValidationBase)
						{
							(o as PostValidationBase).PostSetRecognitionObjects(this);
						}
					}
				}
			}
        }
    }
}
