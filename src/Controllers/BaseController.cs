/*
 * Common base for import controllers: each keeps the shared ImportParameter, pulls records through
 * the data-access client, collects them with Add, then exports them.
 */
using Agent.Models;
using Ralderex.Agent.DataAccessApi;

namespace Ralderex.Agent.Controllers
{
    public abstract class BaseController
    {
        protected ImportParameter _param;

        public BaseController(ImportParameter param)
        {
            _param = param;
        }
        public abstract void Import(LegacyDataAccessServiceClient proxy);
        public abstract void Add(Record record);
        public abstract void Export();
    }
}
