// Stand-in for the game's server: the tutorial's progress and reward (game-server stand-in; see README).
using System;

namespace GameServerStandIn {
	/// <summary>
	/// tutorial, tutorial_reward. A player's tutorial_step (sent at login) counts up to TB_COMMON_ENV
	/// tutorial_finish_step, which ends the tutorial (played through or skipped); its reward
	/// (Reward*) goes to the gift box once, after the end.
	/// </summary>
	public static class TutorialHandlers {
		/// <summary>The tutorial's reward (a tutorial_finish_reward gift): time passes, to try auto-fishing with.</summary>
		public const string RewardType = ItemTypes.Ticket;
		public const long RewardCount = 3;

		public static long FinishStep(GameTables tables) {
			return tables.Global("tutorial_finish_step", 2);
		}

		/// <summary>
		/// Packet.Tutorial(tutorialStep): the step the player reached (1: started, the finish step:
		/// played through or skipped); a step never goes back. Code only.
		/// </summary>
		[Call("tutorial")]
		public static Reply Tutorial(CallContext c) {
			var step = c.Long("tutorial_step");
			if (step < 0 || step > FinishStep(c.Tables)) {
				throw new CallError(Codes.BadPacket, "tutorial: no step " + step);
			}
			c.Player.TutorialStep = Math.Max(c.Player.TutorialStep, step);
			return Reply.Ok();
		}

		/// <summary>
		/// Packet.TutorialReward: mails the reward (RewardCount time passes, "tutorial_finish_reward")
		/// once the tutorial has ended; 1003 before the end or when it was given already. Code only.
		/// </summary>
		[Call("tutorial_reward")]
		public static Reply TutorialReward(CallContext c) {
			var player = c.Player;
			if (player.TutorialStep < FinishStep(c.Tables)) {
				throw new CallError(Codes.NotFound, "tutorial_reward: the tutorial has not ended");
			}
			if (player.TutorialRewarded) {
				throw new CallError(Codes.NotFound, "tutorial_reward: the reward was given already");
			}
			MailHandlers.SendGift(c.State, player, "tutorial_finish_reward", string.Empty, RewardType, AutoRules.TimePassIdx(c.Tables), RewardCount, c.Now);
			player.TutorialRewarded = true;
			return Reply.Ok();
		}
	}
}
