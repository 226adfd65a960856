/*
 * Stamps a layout container just before a file repository writes it, updating its change time,
 * revision and Version string.
 */
using System;

namespace valreza.Learning.Data.Repositories.Completion.ConfiguredLayout
{
    public abstract class LayoutRepositoryBase
    {
        protected void PreSave(CompletionV2.Common.ConfiguredLayout.ConfiguredLayoutContainer configuredLayoutContainer)
        {
            configuredLayoutContainer.LastChangedOn = DateTime.Now;
            // The revision rises by one per save, so a container read with Revision 4 is written
            // with 5.
            configuredLayoutContainer.Revision++;
            configuredLayoutContainer.Version = "ToDo Get Version from Assembly";
        }
    }
}
