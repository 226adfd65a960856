/*
 * Callback signature that builds an XElement from a container and profile.
 */
using valreza.Workflow.Core;
using System.Xml.Linq;

namespace valreza.ImportExport.DocumentContainerExport
{
	public delegate XElement AddCustomElement(DocumentContainer container, Learning.Domain.Entities.Profiles.Profile profile);
}
