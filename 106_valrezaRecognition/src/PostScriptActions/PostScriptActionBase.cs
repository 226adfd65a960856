/*
 * Shared base for post-script actions, with a Process that does nothing unless a subclass
 * overrides it.
 */
using valreza.CaptureThis.Common.Recognition;
using System;
using valreza.Data.ScriptDB;

namespace valreza.Recognition.PostScriptActions
{
    [Serializable]
    public abstract class PostScriptActionBase : RecognitionObjectBase, IPostScriptAction
    {
        protected PostScriptActionBase()
        {

        }

        public virtual void Process()
        {
        }
    }
}
