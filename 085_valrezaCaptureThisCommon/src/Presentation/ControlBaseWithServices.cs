/*
 * Extends ControlBase with a service factory from the IoC kernel and a unit-of-work factory
 * method, both set up only at run time. CreateUnitOfWork picks a transactional unit of work when
 * ServiceBase.UseWeb is set and otherwise asks UnitOfWorkHelper for a SQLite one.
 */
using valreza.AF.Common;
using valreza.AF.Common.Exceptionhandling.ExceptionHandlers;
using valreza.AF.Common.IoC_Kernel;
using valreza.AF.Common.Logging;
using valreza.AF.Common.Tools;
using valreza.AF.Core.Services;

using valreza.AF.Data.UnitOfWork;

using valreza.AF.Presentation.Forms;
using valreza.CaptureThis.Common.Tools;

using Ninject;

using System;
using System.Diagnostics;

namespace valreza.CaptureThis.Common.Presentation
{
    public class ControlBaseWithServices : ControlBase
    {
        readonly UnitOfWorkHelper _unitOfWorkHelper;

        public string CodeFile { get; protected set; }

        private static readonly ILog _log = LogManager.GetLogger(typeof(ControlBaseWithServices));

        public ControlBaseWithServices()
            : base()
        {
            try
            {
                // Failures here are only written to debug output, so the control is still built
                // and ServiceFactory, CodeFile and the helper can be left null; in the designer
                // they stay null.
                if (!DesignMode && !DebugTools.IsVisualStudio)
                {
                    _unitOfWorkHelper = new UnitOfWorkHelper();
                    _serviceFactory = IoC_Kernel.Kernel.Instance.TryGet<IServiceFactory>();
                    CodeFile = DebugCTTools.GetCodeFileName();
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex);
            }
        }

        readonly IServiceFactory _serviceFactory;

        /// <summary>
        /// Gets the service factory to gain access to all CaptureThis services.
        /// </summary>
        public IServiceFactory ServiceFactory
        {
            get
            {
                return _serviceFactory;
            }
        }

        /// <summary>
        /// Creates an unit of work (this should be the only and the intended way of creating one).
        /// </summary>
        protected virtual IUnitOfWork CreateUnitOfWork()
        {
            // The web path builds UnitOfWorkWithTransaction directly and does not use
            // _unitOfWorkHelper.
            if (ServiceBase.UseWeb)
            {
                return new UnitOfWorkWithTransaction();
            }

            return _unitOfWorkHelper.CreateUnitOfWork(UnitOfWorkType.SQLiteUnitOfWorkType);
        }
    }
}
