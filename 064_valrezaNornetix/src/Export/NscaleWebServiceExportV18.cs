/*
 * Implements a pre-export hook that first runs the standard V18 XML export into the target
 * directory. It then sends the metadata file and document file that export reports through the
 * base class WriteData.
 */
using valreza.CaptureThis.Common.Assemblies;
using valreza.Learning.Core.IServices.Programmability;
using valreza.Learning.Domain.Entities.Profiles;

namespace valreza.Nornetix.Export
{
	[ProgrammabilityAttribute("Nscale WebService Export (V18)")]
	public class NscaleWebServiceExportV18 : NscaleWebServiceExportBase, IPreExportFileProcessing
	{
		#region [ c'tor ]

		public NscaleWebServiceExportV18()
		{
		}

		/// <summary>
		/// Passing null as communicator still yields the default communicator through the base
		/// constructor.
		/// </summary>
		public NscaleWebServiceExportV18(INscaleWebServiceCommunicator communicator, INornetixExportPostProcessing exportPostProcessing = null) : base(communicator, exportPostProcessing)
		{
		}

		#endregion

		#region [ IPreExportFileProcessing ]

		public void Process(string directoryName, Profile profile, object documentContainer, out bool skipNormalExport)
		{
			var standardXmlExport = new valreza.ImportExport.DocumentContainerExport.StandardExport.XML.StandardXmlExportV18();
			// skipNormalExport is whatever the standard XML export sets; this method never changes
			// it.
			standardXmlExport.Process(directoryName, profile, documentContainer, out skipNormalExport);
			// everything else done in base class
			WriteData(profile, standardXmlExport.MetaFilePath, standardXmlExport.DocumentFilePath);
		}

		#endregion
	}
}
