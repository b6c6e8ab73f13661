// Stand-in for the Facebook SDK for Unity's result types and callback delegates (sign-in stand-in; see README).
using System.Collections.Generic;

namespace Facebook.Unity {
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod {
		GET,
	}

	/// <summary>An answer of the SDK: its raw JSON text, that text parsed, or an error.</summary>
	public interface IResult {
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult {
	}

	public interface IGraphResult : IResult {
	}

	public interface IAppRequestResult : IResult {
	}

	public interface IShareResult : IResult {
	}

	public interface IAppInviteResult : IResult {
	}

	public interface IAppLinkResult : IResult {
	}

	/// <summary>The one result type the stand-in answers with, whatever the call.</summary>
	internal sealed class StandInResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IAppInviteResult, IAppLinkResult {
		private StandInResult() {
		}

		public string Error { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public string RawResult { get; private set; }
		public bool Cancelled { get; private set; }

		internal static StandInResult Success(Dictionary<string, object> answer) {
			string raw = MiniJSON.Json.Serialize(answer);
			return new StandInResult {
				RawResult = raw,
				ResultDictionary = (IDictionary<string, object>)MiniJSON.Json.Deserialize(raw),
			};
		}

		internal static StandInResult Failure(string error) {
			return new StandInResult { Error = error };
		}
	}
}
