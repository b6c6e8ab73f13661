using UnityEngine;

namespace Brateto.StateMachine {
	/// <summary>
	/// Added beside a state-machine owner by Initialize: runs the current state's _Update and
	/// _LateUpdate each frame, so the owner's own Update (several declare one without calling a
	/// base) plays no part.
	/// </summary>
	public class StateMachineDriver : MonoBehaviour {
		private EnumStateMachine m_machine = null;

		public EnumStateMachine Machine {
			get { return m_machine; }
			set { m_machine = value; }
		}

		private void Update()
		{
			if (IsOwnerRunning()) {
				m_machine.Update();
			}
		}

		private void LateUpdate()
		{
			if (IsOwnerRunning()) {
				m_machine.LateUpdate();
			}
		}

		/// <summary>
		/// Ticks only while the owner is enabled; a driver whose owner is gone (or that belongs to
		/// another object's owner) removes itself.
		/// </summary>
		private bool IsOwnerRunning()
		{
			if (m_machine == null || m_machine.Owner == null || m_machine.Owner.gameObject != gameObject) {
				Destroy(this);
				return false;
			}
			return m_machine.Owner.enabled;
		}
	}
}
