/*
 * Builds the validation settings as fixed values, together with a prototype validation repository.
 * The repository's two connection strings are picked by the local machine name. Create returns a
 * new container and a new repository on each call.
 */
using valreza.Learning.Domain.Validation;
using valreza.Learning.Core.IServices.Validation;
using valreza.Learning.Domain.Entities.Profiles;
using valreza.Validation.IRepositories;
using valreza.Validation.Repositories;
using System;
using System.Collections.Generic;

namespace valreza.PropertyExpert
{
    public class ValidationConfigContainerFactory : IValidationConfigContainerFactory
    {
        public ValidationConfigContainer Create(Profile profile, int clientId)
        {
            // Every value here is a constant: rounding of products, rates and sums is on with 2
            // decimals, both tolerances are 0.03, and the three base tax rates are fractions,
            // 0.19, 0.07 and zero. InvalidBookingCodes holds a single entry of four dashes.
            var configContainer = new ValidationConfigContainer
                {
                    DiscountRateCalculationThreshold = .01m,
                    RoundProduct = true,
                    RoundProductDecimals = 2,
                    ProductTolerance = .03m,
                    RoundRate = true,
                    RoundRateDecimals = 2,
                    RoundSums = true,
                    SumTolerance = .03m,
                    ValidationRepository = CreateRepository(),
                    MaximumMillisecondsForSumCalculation = 400,
                    InvalidBookingCodes = new List<string> { "----" },
                    ReleaseTotalValueTolerancePercent = 0.05m,
                    ReleaseMileageTolerance = 500,
                    BaseTaxRate1 = 0.19m,
                    BaseTaxRate2 = 0.07m,
                    BaseTaxRate3 = 0,
                };
            return configContainer;
        }

        /// <summary>
        /// The repository is initialized with both connection strings before it is returned, so the
        /// container never receives an uninitialized repository.
        /// </summary>
        private IValidationRepository CreateRepository()
        {
            var repository = new PrototypeRepositoryForPropertyExpert();
            repository.Initialize(GetArticleConnectionString(), GetBookingCodeConnectionString());
            return repository;
        }

        /// <summary>
        /// The machine name is lowercased, so the match ignores case. Three known names each get
        /// their own catalog and local SQL Server instance, any other machine gets the default, and
        /// all four strings use Windows integrated security.
        /// </summary>
        private string GetArticleConnectionString()
        {
            var computerName = Environment.MachineName.ToLower();

            switch (computerName)
            {
                case "valreza-dev":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2;Integrated Security=True;";                    
                case "valreza-pc1":
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\VALREZA;Integrated Security=True;"; 
                case "wksdev01":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                default:
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
            }
        }

        /// <summary>
        /// Returns the same string as GetArticleConnectionString for every machine name, so both
        /// repository connections point at the same database.
        /// </summary>
        private string GetBookingCodeConnectionString()
        {
            var computerName = Environment.MachineName.ToLower();

            switch (computerName)
            {
                case "valreza-dev":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\VALREZA2;Integrated Security=True;";
                case "valreza-pc1":
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\VALREZA;Integrated Security=True;";
                case "wksdev01":
                    return "Persist Security Info=True;Initial Catalog=DAT;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
                default:
                    return "Persist Security Info=True;Initial Catalog=Swiss_TestData;Data Source=(local)\\MSSQL2012;Integrated Security=True;";
            }
        }

    }
}
