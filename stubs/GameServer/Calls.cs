// Stand-in for the game's server: how a call is dispatched to its handler (game-server stand-in; see README).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GameServerStandIn {
	/// <summary>
	/// Marks a handler of one sub-URL (Packet.FishingThrow posts to "fishing_throw"). A handler is a
	/// public static method `Reply Name(CallContext c)` in any class of this assembly; put the
	/// handlers of one area in their own file under Handlers/. Unless NoSession is set, the packet's
	/// uidx and admit_code must belong to a live session (else the reply is 20001 and the client logs
	/// in again), and c.Player is that player.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class CallAttribute : Attribute {
		public string SubUrl { get; private set; }
		public bool NoSession { get; set; }

		public CallAttribute(string subUrl) {
			SubUrl = subUrl;
		}
	}

	/// <summary>Reply codes the client knows.</summary>
	public static class Codes {
		public const long Success = 1000;
		/// <summary>Sub-URL the server has no handler for (the client shows server_error_1999 and the code).</summary>
		public const long UnknownCall = 1001;
		/// <summary>A packet key is missing or of the wrong type.</summary>
		public const long BadPacket = 1002;
		/// <summary>No such player or item for the request.</summary>
		public const long NotFound = 1003;
		/// <summary>The sign-in id is linked to another player (reply carries that player's level).</summary>
		public const long PlatformLinkedElsewhere = 1009;
		public const long NotEnoughGold = 2005;
		public const long NotEnoughCash = 2006;
		/// <summary>A cast without bait (the cast refusals: the client shows server_error_&lt;code&gt;, then reloads the spot).</summary>
		public const long NoBait = 2013;
		public const long BagFull = 2014;
		/// <summary>Keeping a fish when no aquarium has room (the client checks first; it shows the default text).</summary>
		public const long AquariumFull = 2015;
		/// <summary>Keeping or selling a contest fish when the ticket's catches are used up.</summary>
		public const long CatchesUsedUp = 2016;
		public const long NoEvolutionMaterial = 2020;
		/// <summary>A cast with a worn-out rod or reel.</summary>
		public const long ToolBroken = 2022;
		/// <summary>A reward claimed already: a fish book grade, a Facebook invite tier.</summary>
		public const long RewardClaimed = 2025;
		/// <summary>A cast without line.</summary>
		public const long NoLine = 2033;
		/// <summary>A cast without a hook.</summary>
		public const long NoHook = 2034;
		/// <summary>A fishing spot or contest group the player's level does not take.</summary>
		public const long LevelTooLow = 2035;
		/// <summary>The contest run is over (or was never entered).</summary>
		public const long ContestEnded = 2036;
		/// <summary>A gift the bag has no room for (UIMessageController offers the bag).</summary>
		public const long BagFullForGift = 2041;
		/// <summary>Entering a contest without the group's ticket (the client offers the shop's ticket tab).</summary>
		public const long NoContestTicket = 2070;
		/// <summary>An enchant without the pro (2071) or master (2072) tickets it takes.</summary>
		public const long NoProTicket = 2071;
		public const long NoMasterTicket = 2072;
		/// <summary>An item with no next evolution step.</summary>
		public const long CannotEvolve = 2074;
		/// <summary>A bag extension past the largest bag.</summary>
		public const long BagAtMax = 2088;
		/// <summary>A package the player owns already (one each).</summary>
		public const long SoldOut = 2089;
		/// <summary>An offer the player is not offered (unknown, or below its level): shop_buy, vip_shop_buy, inapp_payment.</summary>
		public const long NotOnSale = 2091;
		/// <summary>A VIP shop offer above the player's VIP level.</summary>
		public const long VipTooLow = 2092;
		/// <summary>Today's attendance reward is claimed already.</summary>
		public const long AttendanceClaimed = 2093;
		/// <summary>A rewarded ad beyond the day's limit (TB_COMMON_ENV advertising_bonus_g_limit / _h_limit).</summary>
		public const long AdsLimitReached = 2094;
		/// <summary>A receipt that is not the store's (signature, product, order) or was paid out already.</summary>
		public const long ReceiptRejected = 2095;
		/// <summary>Already friends, or a request between the two is waiting.</summary>
		public const long AlreadyFriendOrAsked = 2101;
		/// <summary>One of the two has FriendHandlers.MaxFriends friends.</summary>
		public const long FriendListFull = 2102;
		/// <summary>The hook gift to this friend is cooling down.</summary>
		public const long GiftCoolingDown = 2103;
		/// <summary>Session unknown or expired: GameServer logs in again and resends.</summary>
		public const long SessionExpired = 20001;
	}

	/// <summary>A reply: the keys the client reads, plus "code".</summary>
	public class Reply : Dictionary<string, object> {
		public long Code {
			get { return (long)this["code"]; }
		}

		public static Reply Ok() {
			var reply = new Reply();
			reply["code"] = Codes.Success;
			return reply;
		}

		public static Reply Error(long code) {
			var reply = new Reply();
			reply["code"] = code;
			return reply;
		}
	}

	/// <summary>A handler's answer with an error code, thrown from deep inside (e.g. a missing packet key).</summary>
	public class CallError : Exception {
		public long Code { get; private set; }

		public CallError(long code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>What a handler gets: the packet, the player, the server's state and tables, and the time.</summary>
	public class CallContext {
		public string SubUrl { get; set; }
		public Dictionary<string, object> Packet { get; set; }
		/// <summary>The session's player (null for NoSession calls).</summary>
		public Player Player { get; set; }
		public GameState State { get; set; }
		public GameTables Tables { get; set; }
		public ServerSettings Settings { get; set; }
		public DateTime Now { get; set; }
		public Action<string> Log { get; set; }

		/// <summary>A whole-number packet value; a missing or non-integer value is a bad packet.</summary>
		public long Long(string key) {
			object value;
			if (Packet.TryGetValue(key, out value) && value is long) {
				return (long)value;
			}
			throw new CallError(Codes.BadPacket, "packet key '" + key + "' is not a whole number");
		}

		/// <summary>A string packet value (null stays an empty string); anything else is a bad packet.</summary>
		public string String(string key) {
			object value;
			if (Packet.TryGetValue(key, out value)) {
				if (value == null) {
					return string.Empty;
				}
				if (value is string) {
					return (string)value;
				}
			}
			throw new CallError(Codes.BadPacket, "packet key '" + key + "' is not a string");
		}
	}

	/// <summary>Finds the handlers (methods marked [Call]) and runs the one a sub-URL names.</summary>
	public class GameApi {
		private class Handler {
			public MethodInfo m_method;
			public CallAttribute m_call;
		}

		private readonly Dictionary<string, Handler> m_handlers = new Dictionary<string, Handler>();

		public GameApi() {
			foreach (var type in typeof(GameApi).Assembly.GetTypes()) {
				foreach (var method in type.GetMethods(BindingFlags.Public | BindingFlags.Static)) {
					var call = method.GetCustomAttribute<CallAttribute>();
					if (call == null) {
						continue;
					}
					if (m_handlers.ContainsKey(call.SubUrl)) {
						throw new InvalidOperationException("two handlers for " + call.SubUrl);
					}
					var handler = new Handler();
					handler.m_method = method;
					handler.m_call = call;
					m_handlers.Add(call.SubUrl, handler);
				}
			}
		}

		/// <summary>Runs a call; the caller holds the state's lock.</summary>
		public Reply Handle(CallContext c) {
			Handler handler;
			if (!m_handlers.TryGetValue(c.SubUrl, out handler)) {
				c.Log("game server: no handler for '" + c.SubUrl + "', answering " + Codes.UnknownCall);
				return Reply.Error(Codes.UnknownCall);
			}
			try {
				if (!handler.m_call.NoSession) {
					object uidx;
					object admitCode;
					c.Packet.TryGetValue("uidx", out uidx);
					c.Packet.TryGetValue("admit_code", out admitCode);
					c.Player = uidx is long ? c.State.CheckSession((long)uidx, admitCode as string, c.Now) : null;
					if (c.Player == null) {
						c.Log("game server: " + c.SubUrl + ": no live session for uidx " + uidx + ", answering " + Codes.SessionExpired);
						return Reply.Error(Codes.SessionExpired);
					}
				}
				return (Reply)handler.m_method.Invoke(null, new object[] { c });
			} catch (TargetInvocationException e) when (e.InnerException is CallError) {
				var error = (CallError)e.InnerException;
				c.Log("game server: " + c.SubUrl + ": " + error.Message + ", answering " + error.Code);
				return Reply.Error(error.Code);
			}
		}
	}
}
