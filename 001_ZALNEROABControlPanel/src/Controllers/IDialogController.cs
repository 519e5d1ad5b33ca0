/*
 * Controller contract that adds events for the dialog being shown or hidden.
 */
using System;

namespace ZALNERO.ABControlPanel.Controllers
{
    internal interface IDialogController : IController
    {
        event EventHandler DialogShown;
        event EventHandler DialogHidden;
    }
}
