/*
 * Base class for the controllers that copy records between data sources. The constructor copies
 * the service proxy, both database connections and the DBreeze engine out of the ImportParameter
 * into protected fields, so subclasses use them without going back to the parameter. Subclasses
 * implement Import to read source rows into memory and Export to write them out, raising Changed
 * with messages built by _postMessage along the way. _resetProgressbar and _moveProgressbar keep a
 * counter that _postMessage adds to the front of each message. _showProgress lets store Updated
 * events be re-raised as Changed.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using Ralderex.Agent.DataAccessApi;
using Agent.Models;
using Agent.DL;
using DBreeze;
namespace Ralderex.Agent.Controllers
{
    public abstract class DataBaseController
    {
        protected ImportParameter _param;

        public event ChangedEventHandler Changed;
        public event CompletedEventHandler Completed;

        protected LegacyDataAccessServiceClient proxy { get; set; }
        protected OleDbConnection lotsconn;
        protected SqlConnection zconn;
        protected DBreezeEngine engine;
        protected int progressbarMaxValue;
        protected int progressbarValue;

        public DataBaseController(ImportParameter param)
        {
            _param = param;
            proxy = _param.proxy;
            lotsconn = _param.lotsconn;
            zconn = _param.zconn;
            engine = _param.engine;
        }

        public abstract void Import();
        public abstract void Export();

        protected virtual void OnChanged(EventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        protected virtual void OnCompleted(EventArgs e)
        {
            if (Completed != null)
            {
                Completed(this, e);
            }
        }

        /// <summary>
        /// Only positive ids are copied, so the -1 defaults leave LastPatientId and LastDoctorId
        /// unset. Once a maximum is set, a counter goes in front of the message; for example, value
        /// 3, maximum 10 and "saving" give "3/10 saving".
        /// </summary>
        protected PAgentEventArgs _postMessage(string msg, int lastPatientId = -1, int lastDoctorId = -1)
        {
            PAgentEventArgs e = new PAgentEventArgs();
            if (lastPatientId > 0)
            {
                e.LastPatientId = lastPatientId;
            }
            if (lastDoctorId > 0)
            {
                e.LastDoctorId = lastDoctorId;
            }
            if (progressbarMaxValue > 0)
            {
                e.Message = string.Format("{0}/{1} {2}", progressbarValue, progressbarMaxValue, msg);
            }
            else
            {
                e.Message = msg;
            }
            return e;
        }

        /// <summary>
        /// Has the event-handler shape so it can be attached to a store's Updated event. Any
        /// exception is swallowed, whether from the cast or from a Changed handler, and that event
        /// is then not passed on.
        /// </summary>
        protected void _showProgress(object sender, EventArgs e)
        {
            try
            {

                PAgentEventArgs args = (PAgentEventArgs)e;
                OnChanged(args);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Setting the maximum to 0 turns off the counter prefix in _postMessage.
        /// </summary>
        protected void _resetProgressbar(int maxValue)
        {
            progressbarMaxValue = maxValue;
            progressbarValue = 0;
        }

        protected void _moveProgressbar()
        {
            progressbarValue++;
        }

    }
}
