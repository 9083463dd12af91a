using Weldarix.JSON;

namespace PelvoNia.HTTPRequest
{
    /// <summary>
    /// Representing a HTTP request
    /// for check network server status
    /// </summary>
    public class HTTPCheckRequest : AbstractHTTPRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HTTPCheckRequest"/> class.
        /// </summary>
        public HTTPCheckRequest()
        {

        }

        /// <summary>
        /// Gets the URL link.
        /// </summary>
        /// <value>The URL.</value>
        public override string Url
        {
            get
            {
                // The "up" endpoint under the HTTP server base path.
                return NetworkProperty.HTTPServerPath + "up";
            }
        }

        /// <summary>
        /// Overridden to send an empty JSON object, so the status check works without a session
        /// token.
        /// </summary>
        protected override JSONObject CreateRequestBase()
        {
            return new JSONObject();
        }
    }
}
