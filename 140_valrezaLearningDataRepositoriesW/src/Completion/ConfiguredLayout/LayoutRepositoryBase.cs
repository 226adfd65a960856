/*
 * Holds the save-time stamping shared by the JSON and XML layout repositories, each of which calls
 * PreSave before serializing.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace valreza.Learning.Data.Repositories.Web.Completion.ConfiguredLayout
{
    public abstract class LayoutRepositoryBase
    {
        protected void PreSave(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer)
        {
            // Stamps local time and raises Revision by one per save. For example, a container
            // loaded at revision 4 is written out as 5. The container must not be null.
            configuredLayoutContainer.LastChangedOn = DateTime.Now;
            configuredLayoutContainer.Revision += 1; 
            configuredLayoutContainer.Version = "ToDo Get Version from Assembly";
        }
    }
}
