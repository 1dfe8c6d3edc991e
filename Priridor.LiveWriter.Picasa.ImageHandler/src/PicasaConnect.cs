/*
 * Signs a user in to the photo service over HTTP by replaying a browser-style login, then exposes
 * the final page body through Output and the OutputChanged event. Connect runs its steps in a
 * fixed order: a ClientLogin POST whose auth token is used for one album-feed request, a
 * ServiceLoginAuth form POST, a CheckCookie GET, and a GET of the URL found in that page's meta
 * refresh tag. Each step except the feed request goes through MakeWebRequest, which sends the
 * shared _cookies store and merges Set-Cookie values back into it. Each step also overwrites
 * _output, which the next step may parse with the regex helpers.
 */
using System;
using System.Collections;

using System.Net;
using System.IO;
using System.Runtime.CompilerServices;

using System.Windows.Forms;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using WindowsLive.Writer.Api;

namespace Priridor.LiveWriter.Picasa.ImageHandler
{
    /// <summary>
    /// One instance holds the cookie store, the last response body and the collected form fields,
    /// and these persist between calls, so a second Connect on the same instance starts with what
    /// the first one left.
    /// </summary>
    public class PicasaConnect : IConnect
    {



        #region Fields

        /// <summary>
        /// Captures the name (group 1) and value (group 2) of each hidden input whose double-quoted
        /// name attribute comes before its value attribute; neither capture can contain a quote or
        /// &gt;.
        /// </summary>
        private const string ESCAPED_HIDDEN_REGEX = "<input type=\\\"hidden\\\"[^>]*name=\\\"([^>\\\"]*)\\\"[^>]*value=\\\"([^>\\\"]*)\\\"";
        /// <summary>
        /// Group 1 is greedy and runs to the last single quote on the line, so for &lt;meta
        /// content="0; url='X'"&gt; it captures X; the dot does not cross a newline, so the tag and
        /// the URL must share one line.
        /// </summary>
        private const string AUTH_REGEX = "<meta content=.*url='(.*)'";
        /// <summary>
        /// Group 1 takes the rest of the line after auth= (any case); the line must end with \n, so
        /// a final unterminated line does not match.
        /// </summary>
        private const string AUTH_TOKEN = "auth=(.*)\\n";
        /// <summary>
        /// Captures the href value of an anchor written with double quotes.
        /// </summary>
        private const string STATUS_302_REGEX = "<a href=\\\"([^>]*)\\\">";

        /// <summary>
        /// MakeWebRequest and FollowRedirects send all of it, responses add or update entries keyed
        /// by name, path and domain, and FilterCookies can replace it with a smaller set.
        /// </summary>
        private CookieCollection _cookies = new CookieCollection();
        /// <summary>
        /// Owner window for the error message boxes shown by Connect.
        /// </summary>
        private Control _windowHandle;
        /// <summary>
        /// Body of the most recent response; the next login step may parse it.
        /// </summary>
        private string _output = null;
        /// <summary>
        /// Selects which cookie names FilterCookies keeps; Service has no list there.
        /// </summary>
        enum LoginStep
        {
            Service = 1,
            CheckCookie = 2,
            Authorization = 3,
            Home = 4,
        }
        enum FilterStyle
        {
            KeyValue = 1,
            ValueOnly = 2
        }
        /// <summary>
        /// Hidden-field pairs gathered by FilterOutput; they persist across calls, and the first
        /// value seen for a name is kept. Capacity 5 is only the starting size.
        /// </summary>
        private Hashtable _keys = new Hashtable(5);

        #endregion

        #region Properties

        /// <summary>
        /// Null until a request reads a body; after a successful Connect it holds the page returned
        /// by the authorization URL.
        /// </summary>
        public string Output
        {
            get
            {
                return _output;
            }
        }

        #endregion

        #region Init

        public PicasaConnect(Control handle)
        {
            _windowHandle = handle;
        }

        #endregion


        #region Connect


        /// <summary>
        /// Returns false instead of throwing: any exception from a step, including a WebException
        /// for an error status or a missing refresh URL, is caught and shown. The steps depend on
        /// their order because each one reads the cookies or _output left by the previous one.
        /// </summary>
        public bool Connect(string user, string pwd)
        {
            bool ret = false;

            try
            {
                // User and password are URL-encoded so that & or = cannot split the fields; for
                // example, a password a&b is sent as a%26b.
                string postData = "Email=" + System.Web.HttpUtility.UrlEncode(user) + "&Passwd=" + System.Web.HttpUtility.UrlEncode(pwd) + "&service=lh2&source=priridor-picasa-1";
                // Leaves the ClientLogin body in _output, which the next step overwrites.
                DoClientLogin(postData, user, pwd);

                // The POST body carries Email and Passwd once, along with the service and source
                // fields.
                DoServiceLogin(postData, user, pwd);

                // Its body must hold the meta refresh tag that DoAuthorization parses, so no other
                // request may run between the two.
                DoCheckCookie();

                DoAuthorization();

                OnOutputChanged(EventArgs.Empty);
                ret = true;
            }
            catch (Exception ex)
            {
                // The failure is reported to the user here; the caller sees only the false result.
                MessageBox.Show(_windowHandle, ex.Message);
            }

            // ret is true only when every step and the OutputChanged listeners have run.
            return ret;
        }

        /// <summary>
        /// Reduces the store to the Home cookie set before the GET, so cookies outside that list
        /// are also no longer sent by later requests.
        /// </summary>
        private void DoHomeCall()
        {
            string location = "http://picasaweb.google.com/home";
            Uri locationUri = new System.Uri(location);

            _cookies = FilterCookies(LoginStep.Home);
            _output = MakeWebRequest(locationUri, "GET", null, null, false);
        }

        private void DoAuthorization()
        {
            // Yields null when no meta tag matches, and the Uri constructor then throws.
            string location = FilterOutput(_output, AUTH_REGEX, FilterStyle.ValueOnly);
            Uri locationUri = new System.Uri(location);

            // Keeps only PREF, rememberme, _uploader, _rtok and SID, where present; every other
            // cookie is dropped for this request and all later ones.
            _cookies = FilterCookies(LoginStep.Authorization);
            // Auto-redirect is off, so if this is a redirect response, its own body becomes
            // Output.
            _output = MakeWebRequest(locationUri, "GET", null, null, false);
        }

        private void DoCheckCookie()
        {
            string location = "https://www.google.com/accounts/CheckCookie?continue=http%3A%2F%2Fpicasaweb.google.com%2F&service=lh2&hl=en_US&chtml=LoginDoneHtml";
            string referrer = "https://www.google.com/accounts/ServiceLogin?hl=en_US&continue=http%3A%2F%2Fpicasaweb.google.com%2F&service=lh2&passive=true";
            Uri locationUri = new System.Uri(location);

            // Sends the whole cookie store, not a filtered set, along with a fixed referrer.
            _output = MakeWebRequest(locationUri, "GET", referrer, null, false);
        }

        /// <summary>
        /// Requests the same CheckCookie URL as DoCheckCookie but follows 301 and 302 hops by hand,
        /// leaving the final body in _output.
        /// </summary>
        private void RequestLogin()
        {
            string location = "https://www.google.com/accounts/CheckCookie?continue=http%3A%2F%2Fpicasaweb.google.com%2F&service=lh2&hl=en_US&chtml=LoginDoneHtml";
            string referrer = "https://www.google.com/accounts/ServiceLogin?hl=en_US&continue=http%3A%2F%2Fpicasaweb.google.com%2F&service=lh2&passive=true";
            Uri locationUri = new System.Uri(location);

            FollowRedirects(locationUri, referrer);
        }

        private void DoServiceLogin(string postData, string user, string passwd)
        {
            string location = "https://www.google.com/accounts/ServiceLoginAuth";
            string referrer = "https://www.google.com/accounts/ServiceLogin?hl=en_US&continue=http%3A%2F%2Fpicasaweb.google.com%2F&service=lh2&passive=true";

            // postData is a local copy of the reference, so appending the submit field here leaves
            // Connect's string unchanged.
            postData += "&null=Sign+in";

            Uri locationUri = new System.Uri(location);

            // The body and the Set-Cookie values are kept; a redirect is not followed.
            _output = MakeWebRequest(locationUri, "POST", referrer, postData, false);

        }

        /// <summary>
        /// Posts the credentials to ClientLogin, extracts the Auth value, then fetches the user's
        /// private album feed with that token in the Authorization header.
        /// </summary>
        private void DoClientLogin(string postData, string user, string passwd)
        {
            #region CLIENT LOGIN

            string location = "https://www.google.com/accounts/ClientLogin";
            Uri locationUri = new System.Uri(location);

            _output = MakeWebRequest(locationUri, "POST", null, postData, false);

            // Null when the body has no matching auth= line; GetGFeed then sends no Authorization
            // header.
            string authToken = GetAuthToken(_output);
            postData = string.Format("Auth={0}", authToken);

            location = string.Format("https://picasaweb.google.com/data/feed/api/user/{0}?kind=album&access=private", Uri.EscapeDataString(user));

            locationUri = new System.Uri(location);
            XPathDocument doc = GetGFeed(locationUri, authToken);

            #endregion CLIENT LOGIN
        }


        /// <summary>
        /// Fetches the page and returns its hidden form fields as form data.
        /// </summary>
        private string GetPostData(string url)
        {
            Uri location = new Uri(url);

            // No cookies, referrer or user agent are set here, unlike in MakeWebRequest.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location);

            request.Proxy = PluginHttpRequest.GetWriterProxy();


            // An error status throws a WebException here.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                _output = reader.ReadToEnd();

            // This page's fields are merged into _keys, so the result also holds fields collected
            // by earlier calls.
            return FilterOutput(_output, ESCAPED_HIDDEN_REGEX, FilterStyle.KeyValue);
        }

        #endregion


        #region Cookie

        /// <summary>
        /// Builds a new collection from the shared store holding only the names listed for the
        /// step, in list order; names missing from the store are skipped.
        /// </summary>
        private CookieCollection FilterCookies(LoginStep step)
        {
            CookieCollection return_value = new CookieCollection();
            string[] mCookies = null;
            if (step == LoginStep.Authorization)
            {
                mCookies = new string[] 
				{
					"PREF", "rememberme", "_uploader", "_rtok", "SID"
				};
            }
            else if (step == LoginStep.CheckCookie)
            {
                mCookies = new string[] 
				{
					"GoogleAccountsLocale_session", "rememberme"
				};
            }
            else if (step == LoginStep.Home)
            {
                mCookies = new string[] 
				{
					"PREF", "rememberme", "_rtok", "SID", "LH"
				};
            }

            // GetCookie yields one cookie per name, so when a name is stored for two domains, only
            // the first stored copy is included.
            foreach (string name in mCookies)
            {
                Cookie ck = GetCookie(name);
                if (ck != null)
                {
                    return_value.Add(ck);
                }
            }

            return return_value;
        }

        /// <summary>
        /// Matches on the exact, case-sensitive name alone, ignoring domain and path; returns the
        /// first match or null.
        /// </summary>
        private Cookie GetCookie(string name)
        {
            foreach (Cookie ck in _cookies)
            {
                if (ck.Name.Equals(name))
                    return ck;
            }
            return null;
        }

        #endregion

        #region Filter

        /// <summary>
        /// Returns group 1 of the first match, or null. For a body with lines SID=a, LSID=b and
        /// Auth=xyz, each ending in \n, only the third line contains auth=, so the result is xyz.
        /// </summary>
        private string GetAuthToken(string text)
        {
            string returnValue = null;
            Regex re = new Regex(AUTH_TOKEN, RegexOptions.IgnoreCase);
            Match m = re.Match(text);
            if (m.Success)
            {
                for (int ix = 0; ix < m.Groups.Count; ix++)
                {
                    Group g = m.Groups[ix];
                    if (ix == 0)
                    {
                        continue;
                    }
                    if (ix == 1) returnValue = g.Captures[0].Value;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// KeyValue merges every match into _keys and returns all collected pairs as a form string;
        /// ValueOnly returns group 1 of the first match, or null.
        /// </summary>
        private string FilterOutput(string text, string regex, FilterStyle style)
        {
            string returnValue = null;
            Regex re = new Regex(regex, RegexOptions.IgnoreCase);
            Match m = re.Match(text);
            if (style == FilterStyle.KeyValue)
            {
                while (m.Success)
                {
                    string val = "";
                    string key = "";
                    for (int ix = 0; ix < m.Groups.Count; ix++)
                    {
                        Group g = m.Groups[ix];
                        if (ix == 0)
                        {
                            continue;
                        }
                        if (ix == 1) key = g.Captures[0].Value;
                        else if (ix == 2) val = g.Captures[0].Value;
                    }
                    // Later duplicates of a name, on this page or on later pages, are ignored.
                    if (!_keys.ContainsKey(key)) _keys.Add(key, val);
                    m = m.NextMatch();
                }
                //create the form data
                StringBuilder formData = new StringBuilder();
                // Hashtable order is unspecified, so fields a=1 and continue=u/ give either
                // a=1&continue=u or continue=u&a=1.
                foreach (DictionaryEntry entry in _keys)
                {
                    if (entry.Key.Equals("continue"))
                    {
                        string val = entry.Value.ToString();
                        // The last character of the continue value is cut off and the rest is
                        // URL-encoded; other values are appended as captured. An empty continue
                        // value makes Remove throw.
                        formData.Append(string.Format("{0}={1}&", entry.Key, System.Web.HttpUtility.UrlEncode(val.Remove(val.Length - 1, 1))));
                    }
                    else
                    {
                        formData.Append(string.Format("{0}={1}&", entry.Key, entry.Value));
                    }
                }
                // Drops the trailing &; with no collected fields the builder is empty and
                // Remove(-1, 1) throws ArgumentOutOfRangeException.
                formData.Remove(formData.Length - 1, 1);
                returnValue = formData.ToString();

            }
            else if (style == FilterStyle.ValueOnly)
            {
                // Without a match the method falls through and returns null.
                if (m.Success)
                {
                    for (int ix = 0; ix < m.Groups.Count; ix++)
                    {
                        Group g = m.Groups[ix];
                        if (ix == 0)
                        {
                            continue;
                        }
                        // The first group after the skipped group 0, that is, group 1.
                        return g.Captures[0].Value;
                    }
                }
            }

            return returnValue;
        }

        #endregion

        #region Curl

        /// <summary>
        /// Overload without a token, so no Authorization header is sent.
        /// </summary>
        private string MakeWebRequest(Uri location, string method, string referrer, string postData, bool allowAutoRedirect)
        {
            return MakeWebRequest(location, method, referrer, postData, allowAutoRedirect, null);
        }


        /// <summary>
        /// Sends one request carrying the current cookie store and returns the response body. Any
        /// Set-Cookie values in the response are merged back into _cookies. A failure throws, so
        /// Connect stops and shows its message.
        /// </summary>
        private string MakeWebRequest(Uri location, string method, string referrer, string postData, bool allowAutoRedirect, string token)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location);

            // Stays empty for a GET or for a POST with null postData, in which case the write
            // below sends zero bytes.
            byte[] data = new Byte[0];
            if (method == "POST")
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                if (postData != null)
                {
                    ASCIIEncoding encoding = new ASCIIEncoding();
                    // ASCII encoding turns any non-ASCII character into ?; URL-encoded values are
                    // already ASCII.
                    data = encoding.GetBytes(postData);
                    request.ContentLength = data.Length;
                }
            }
            else
            {
                request.Method = "GET";
                request.ContentType = "text/html";
            }

            request.Proxy = PluginHttpRequest.GetWriterProxy();

            // Every caller here passes false, so a 3xx response comes back with its own body and
            // cookies instead of being followed.
            request.AllowAutoRedirect = allowAutoRedirect;
            request.MaximumAutomaticRedirections = 10;
            request.KeepAlive = false;
            request.Referer = referrer;
            // A new container is made for each request and filled from _cookies, so _cookies is
            // the only store kept between requests.
            request.CookieContainer = new CookieContainer();

            // filter auth cookie
            if (_cookies != null)
            {
                request.CookieContainer.Add(_cookies);
            }

            // set auth token in header
            if (token != null)
            {
                // For token xyz the header value is GoogleLogin auth=xyz.
                request.Headers["Authorization"] = string.Format("GoogleLogin auth={0}", token);
            }


            #region set UserAgent if to avoid captchas

            request.UserAgent = "Mozilla/5.0 (Windows; U; Windows NT 5.1; en-US; rv:1.7) Gecko/20040626 Firefox/0.8";
            request.Accept = "application/x-shockwave-flash,text/xml,application/xml,application/xhtml+xml,text/html;q=0.9,text/plain;q=0.8,video/x-mng,image/png,image/jpeg,image/gif;q=0.2,*/*;q=0.1";

            #endregion

            if (method == "POST")
            {
                Stream requestStream = null;
                try
                {
                    // The body must be written and the stream closed before GetResponse; the
                    // finally closes the stream even if Write fails.
                    requestStream = request.GetRequestStream();
                    requestStream.Write(data, 0, data.Length);
                }
                finally
                {
                    if (requestStream != null)
                    {
                        requestStream.Close();
                    }
                }
            }

            HttpWebResponse response = null;
            string responseText = "";
            try
            {
                // An error status throws a WebException here; the finally still closes the
                // response, but nothing is caught.
                response = (HttpWebResponse)request.GetResponse();
                // Cookies are reported here only because a CookieContainer was set on the request.
                if (response.Cookies.Count > 0)
                {
                    foreach (Cookie ck in response.Cookies)
                    {
                        // A cookie with the same name, path and domain only has its value updated;
                        // any other cookie is added.
                        if (!CookieExists(ck))
                        {
                            _cookies.Add(ck);
                        }
                        else
                        {
                            ReplaceCookie(ck);
                        }
                    }
                }

                Stream stream = response.GetResponseStream();
                StreamReader reader = new StreamReader(stream);
                responseText = reader.ReadToEnd();

                reader.Close();
                stream.Close();
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
            }
            return responseText;
        }


        /// <summary>
        /// Unlike MakeWebRequest, this sends no cookies. Like it, it catches no exceptions: network
        /// or XML parse errors reach Connect's handler.
        /// </summary>
        private XPathDocument GetGFeed(Uri location, string token)
        {
            XPathDocument returnValue = null;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location);
            request.Method = "GET";
            request.ContentType = "text/html";

            request.Proxy = PluginHttpRequest.GetWriterProxy();

            // set auth token in header
            if (token != null)
            {
                request.Headers["Authorization"] = string.Format("GoogleLogin auth={0}", token);
            }

            // XPathDocument reads the whole stream in its constructor, so parsing ends before the
            // using blocks dispose the response.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (Stream responseStream = response.GetResponseStream())
                returnValue = new XPathDocument(new XmlTextReader(responseStream));

            return returnValue;
        }


        #endregion





        #region FollowRedirects


        /// <summary>
        /// Each hop merges its cookies into _cookies and overwrites _output, so the last body read
        /// is what remains.
        /// </summary>
        private void FollowRedirects(Uri location, string referrer)
        {
            bool handleRedirect = true;
            HttpWebResponse response = null;

            while (handleRedirect)
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(location);
                request.Method = "GET";
                request.ContentType = "text/html";
                request.Proxy = PluginHttpRequest.GetWriterProxy();

                request.AllowAutoRedirect = false; // this is why we're doing this manually
                // Has no effect with auto-redirect off; the loop ends only when a response is
                // neither 301 nor 302 or has no Location header.
                request.MaximumAutomaticRedirections = 10;
                request.KeepAlive = false;
                request.Referer = referrer;
                request.CookieContainer = new CookieContainer();

                // filter auth cookie
                if (_cookies != null)
                {
                    request.CookieContainer.Add(_cookies);
                }

                using (response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.Cookies.Count > 0)
                    {
                        foreach (Cookie ck in response.Cookies)
                        {
                            if (!CookieExists(ck))
                            {
                                _cookies.Add(ck);
                            }
                            else
                            {
                                ReplaceCookie(ck);
                            }
                        }
                    }
                    using (Stream stream = response.GetResponseStream())
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        _output = reader.ReadToEnd();


                        string url = response.Headers["Location"];
                        if ((response.StatusCode == HttpStatusCode.Found
                            || response.StatusCode == HttpStatusCode.MovedPermanently)
                            && url != null)
                        {
                            // The current URL becomes the next referrer, and a relative Location
                            // is resolved against it, so /b sent from a page at /a/x leads to /b
                            // on the same host.
                            referrer = location.AbsoluteUri;
                            location = new Uri(location, url);
                        }
                        else
                        {
                            handleRedirect = false;
                        }
                    }
                }
            } // end while
        }

        #endregion


        /// <summary>
        /// Cookie identity is name, path and domain, each compared case-sensitively.
        /// </summary>
        private bool CookieExists(Cookie cookie)
        {
            foreach (Cookie ck in _cookies)
            {
                if (ck.Name.Equals(cookie.Name) && ck.Path.Equals(cookie.Path) && ck.Domain.Equals(cookie.Domain))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies only the value onto the first matching stored cookie; its expiry and other
        /// attributes stay as they were.
        /// </summary>
        private void ReplaceCookie(Cookie ck)
        {
            foreach (Cookie cookie in _cookies)
                if (ck.Name.Equals(cookie.Name) && ck.Path.Equals(cookie.Path) && ck.Domain.Equals(cookie.Domain))
                {
                    cookie.Value = ck.Value;
                    break;
                }
        }

        #region Events

        /// <summary>
        /// Runs the handlers synchronously on the calling thread and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnOutputChanged(EventArgs e)
        {
            if (OutputChanged != null)
            {
                OutputChanged(this, e);
            }
        }

        /// <summary>
        /// Fired once after Connect's last step; subscribers read the page through Output.
        /// </summary>
        public event EventHandler OutputChanged;

        #endregion
    }
}
