/*
 * Supplies a validation configuration made of constant rounding, tolerance and tax-rate settings,
 * plus a validation repository built new for each request. The repository is initialized with four
 * SQL Server connection strings. Each string is picked by matching the lowercased machine name
 * against five known machines, with a fallback for every other machine. The four lookups are
 * separate switches. The article, booking-code and vehicle lookups return the same string case for
 * case, while the DAT lookup differs only in always naming the DAT catalog.
 */
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Learning.Domain.Validation;
using System.Collections.Generic;
using valreza.Translation;
using System;
using valreza.Validation.IRepositories;
using valreza.Validation.Repositories;

namespace valreza.Maintenance.Completion.Factories
{
    public class ValidationConfigContainerFactory : IValidationConfigContainerFactory
    {
       public ValidationConfigContainer Create(Profile profile, int clientId)
       {
           // CreateRepository runs inside the object initializer, so each Create builds and
           // initializes its own repository before the container is returned. The m suffix makes
           // the thresholds and tolerances decimal values, so 0.01 and 0.03 are held exactly
           // rather than as binary approximations.
           var config = new ValidationConfigContainer
           {
               DiscountRateCalculationThreshold = 0.01m,
               RoundProduct = true,
               RoundProductDecimals = 2,
               ProductTolerance = 0.03m,
               RoundRate = true,
               RoundRateDecimals = 2,
               RoundSums = true,
               SumTolerance = 0.03m,
               ValidationRepository = CreateRepository(),
               MaximumMillisecondsForSumCalculation = 400
           };
           // Assigned after the initializer as a new list whose only entry is four hyphens.
           config.InvalidBookingCodes = new List<string> { "----" };

           config.ReleaseTotalValueTolerancePercent = 0.05m;
           config.ReleaseMileageTolerance = 500;
           // The three base tax rates are the whole numbers 19, 7 and 0, in the same order as the
           // Netto 19%, 7% and 0% captions of the line-item sum controls.
           config.BaseTaxRate1 = 19;
           config.BaseTaxRate2 = 7;
           config.BaseTaxRate3 = 0;
           return config;
       }

        /// <summary>
        /// Builds a new repository on every call. The four connection strings are passed in the
        /// order Initialize takes them: article, booking code, vehicle, DAT.
        /// </summary>
        private IValidationRepository CreateRepository()
        {
            var validationRepository = new PrototypeRepositoryForCE_Demo();
            // Each getter reads Environment.MachineName on its own, and each result goes into the
            // argument position listed in the summary.
            validationRepository.Initialize(GetArticleConnectionString(), GetBookingCodeConnectionString(), GetVehicleConnectionString(), GetDATConnectionString());
            return validationRepository;
        }

        /// <summary>
        /// ToLower makes the match ignore the machine name's case. A machine named VALREZA-PC1 gets
        /// the Swiss_TestData catalog on the (local)\VALREZA instance, while an unlisted machine
        /// falls to the default, Swiss_TestData on (local)\MSSQL2012. The doubled backslash in each
        /// literal is a single backslash in the string, and Integrated Security means SQL Server
        /// signs in with the Windows account of the running process.
        /// </summary>
        private string GetVehicleConnectionString()
        {
            switch(Environment.MachineName.ToLower())
            {
                case "valreza-tv":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2;Integrated Security=True;";
                case "valreza-pc1":
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\VALREZA;Integrated Security=True;";                
                case "wksuser01":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "wksvalrezaw520":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "valreza-pc4":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2012;Integrated Security=True;";
                default:
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
            }
        }

        /// <summary>
        /// Returns exactly the same string as GetVehicleConnectionString for every listed machine
        /// and for the default, so changing only one of them makes the two lookups differ.
        /// </summary>
        private string GetArticleConnectionString()
        {
            switch (Environment.MachineName.ToLower())
            {
                case "valreza-tv":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2;Integrated Security=True;";
                case "valreza-pc1":
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\VALREZA;Integrated Security=True;";
                case "wksuser01":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "wksvalrezaw520":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "valreza-pc4":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2012;Integrated Security=True;";
                default:
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
            } 
        }

        /// <summary>
        /// Also identical, case for case, to GetVehicleConnectionString and
        /// GetArticleConnectionString.
        /// </summary>
        private string GetBookingCodeConnectionString()
        {
            switch (Environment.MachineName.ToLower())
            {
                case "valreza-tv":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2;Integrated Security=True;";
                case "valreza-pc1":
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\VALREZA;Integrated Security=True;";
                case "wksuser01":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "wksvalrezaw520":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "valreza-pc4":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2012;Integrated Security=True;";
                default:
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
            }
        }

        /// <summary>
        /// Unlike the other three lookups, every case here, including valreza-pc1 and the default,
        /// uses the DAT catalog rather than Swiss_TestData.
        /// </summary>
        private string GetDATConnectionString()
        {
            // Here wksuser01, wksvalrezaw520 and the default case all yield the same string, the
            // DAT catalog on (local)\MSSQL2012.
            switch (Environment.MachineName.ToLower())
            {
                case "valreza-tv":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2;Integrated Security=True;";
                case "valreza-pc1":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA;Integrated Security=True;";
                case "wksuser01":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "wksvalrezaw520":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                case "valreza-pc4":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2012;Integrated Security=True;";
                default:
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
            }
        }
    }
}
