/*
 * Runs the configured improvement as a rule of its own when CheckCondition holds and an
 * improvement is set. It calls the pre hook, Improve and the post hook in that order, then
 * StartCallback(false). On an exception the improvement is cleaned up and the error handled, and
 * Process always returns 0.
 */
using valreza.Recognition.Improvements;
using System;

namespace valreza.Recognition
{
    [Serializable]
    public class ImprovementGroup : RecognitionBase
    {
        public override int Process( ScriptTimeResult timeResults )
        {
            try
            {
                if ( CheckCondition() && Improvement != null )
                {
                    ( Improvement as IImprove ).PreSetRecognitionObjects( this );

                    if ( Improvement != null )
                    {
                        ( Improvement as IImprove ).Improve();

                        ( Improvement as IImprove ).PostSetRecognitionObjects( this );
                    }

                    StartCallback( false );
                }
            }
            catch ( Exception ex )
            {
                if ( Improvement != null ) ( Improvement as IImprove ).CleanUp();

                HandleException( ex, "", true );
            }
            return 0;
        }

    }
}
