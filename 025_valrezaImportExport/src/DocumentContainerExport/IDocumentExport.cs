/*
 * Contract for writing a container's listed fields to a directory. The meta file name and both
 * flags are optional.
 */
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Workflow.Core;
using System.Collections.Generic;

namespace valreza.ImportExport.DocumentContainerExport
{
	public interface IDocumentExport
	{
		void Export(DocumentContainer container, Profile profile, List<string> fieldNamesToExport, string exportDirectory, string targetMetaFileName = "", bool fullimagepath = false, bool exportPages = false);
	}
}
