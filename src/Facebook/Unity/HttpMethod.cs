namespace Facebook.Unity
{
    /// <summary>
    /// Http method.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// GET http method.
        /// </summary>
        GET,

        /// <summary>
        /// POST http method.
        /// </summary>
        POST,

        /// <summary>
        /// DELETE http method.
        /// </summary>
        DELETE,
    }
}
