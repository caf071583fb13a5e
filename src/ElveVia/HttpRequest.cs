/*
 * Value type that bundles an action name with its indicator type and the retry and error-check
 * flags for one request.
 */
using ElveVia;

namespace ElveVia
{
	public struct HttpRequest
	{
		public string action;
		public IndicatorType indicator;
		public bool retry;
		public bool check_error;

		public HttpRequest(string _action, IndicatorType _indicator, bool _retry, bool _check_error)
		{
			action = _action;
			indicator = _indicator;
			retry = _retry;
			check_error = _check_error;
		}
	}
}
