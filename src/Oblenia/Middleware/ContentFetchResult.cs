namespace Oblenia.Middleware
{
    /// <summary>publicly accesible enum uset by MiddleWare.FetchBasicContent</summary>
    public enum ContentFetchResult
    {
        /// <summary>enum indication no state set</summary>
        Unknown, 
       
        /// <summary>everything finished successfully</summary>
        AllOk,

        /// <summary>user chosen to cancel the process</summary>
        UserCancel,      

        /// <summary>some exception were catched during fetch process</summary>
        ExceptionOccured
    };
}
