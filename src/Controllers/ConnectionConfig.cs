using System;
using Ralderex.Agent.Models;
using Ralderex.Agent.DataAccessApi;
using NLog;

namespace Ralderex.Agent.Controllers {
    /// <summary>
    /// Plain event signature carrying no extra data.
    /// </summary>
    public delegate void ChangedEventHandler(object sender, EventArgs e);
    public delegate void CompletedEventHandler(object sender, EventArgs e);
}
