/*
 * Loads projects for a session by calling the remote project service's LoadTab with a blank
 * Project and empty search parameters, run through RetryLogic.Run.
 */
using valreza.Jalretor.WebServiceClients.JalretorProject;
using valreza.Jalretor.WebServiceClients.Tools;


namespace valreza.Jalretor.WebServiceClients.WebServiceClients
{
    public class ProjectService
    {
        #region Methods

        public static Project[] GetAll(string session)
        {
            return RetryLogic<Project[]>.Run(() =>
            {
                // Each run of the lambda builds its own service client, and the using block
                // disposes it when that run ends.
                using (JalretorProject.ProjectService service = new JalretorProject.ProjectService().CorrectURL())
                {
                    SearchParameters search = new SearchParameters(); // Search Parameters
                    ProjectUsedFields projectUsedFields = null;
                    Message[] ret;
                    Project searchProject = new Project();
                    // Messages returned through ret are not read, and the array is printed and
                    // then returned unchanged.
                    Project[] retProjects = service.LoadTab(session, searchProject, 0, projectUsedFields, search, out ret);
                    retProjects.Print();
                    return retProjects;
                }
            });
        }

        #endregion
    }
}
