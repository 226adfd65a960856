/*
 * Declares an empty public class whose only member is a parameterless constructor with an empty
 * body. It holds no fields and no methods, so a subclass gains nothing from it except the ability
 * to be created without arguments.
 */
using valreza.AF.Common;
using valreza.AF.Common.Logging;
using valreza.Learning.Core.IServices;
using valreza.Learning.Core.IServices.Log;
using valreza.Learning.Domain.Entities.Log;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Entities.Recognition;
using valreza.Translation.Service;
using valreza.Workflow.Core;
using valreza.Workflow.Core.Util;
using valreza.Jalretor.WebServiceClients;
using valreza.Learning.Domain.ValueObjects.Recognition;
using valreza.Recognition;
using valreza.Jalretor.WebServiceClients.Domain;
using valreza.Jalretor.WebServiceClients.Tools;
using valreza.Learning.Core.IServices.Addresses.Clients;
using valreza.Translation;
using Ninject;

namespace valreza.Jalretor.WebServiceClients.TransactionExchange
{
    public class DocumentContainerConverterBase
    {
        public DocumentContainerConverterBase()
        {
        }
    }
}
