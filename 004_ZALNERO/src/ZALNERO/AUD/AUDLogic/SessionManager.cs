/*
 * Holds one session, which starts as a placeholder named as not loaded, so CurrentSession is not
 * null after construction.
 */
using AuditBaseCommunication;
using ZALNERO.AUD.AUDData;



namespace ZALNERO.AUD.AUDLogic
{
    public class SessionManager
    {
        #region Public Properties

        public Session CurrentSession { get; private set; }

        #endregion



        #region Constructors

        public SessionManager()
        {           
            CurrentSession = new Session("(Session Not Loaded)", true);
        }


        #endregion

    }
}
