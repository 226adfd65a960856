/*
 * Single entry point that runs with a string array of arguments.
 */
namespace valreza.Learning.Core.IServices;

public interface ITestRunInitializerService
{
    void Run(string[] args);
}
