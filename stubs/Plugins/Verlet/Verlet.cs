// Stand-in for the Verlet rope physics scripts (a small working Verlet integration: gravity, friction, pins, distance constraints with stiffness; see README).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A point mass of the rope.</summary>
public class VerletParticle {
	public Vector3 pos;

	// Position one step ago (velocity = pos - m_prev) and where the last step left it; a pos set from
	// outside between steps moves the particle without giving it speed.
	internal Vector3 m_prev;
	internal Vector3 m_stepped;
	internal bool m_pinned;

	public VerletParticle(Vector3 pos) {
		this.pos = pos;
		m_prev = pos;
		m_stepped = pos;
	}
}

/// <summary>A rule the solver enforces on particles after each integration step.</summary>
public interface IVerletConstraint {
	/// <summary>One relaxation pass. stiffness is the composite's; dt the step; iterations the passes per step.</summary>
	void Relax(float stiffness, float dt, int iterations);
}

/// <summary>Holds particle a at pos (pos starts at the particle's position).</summary>
public class PinConstraint : IVerletConstraint {
	public VerletParticle a;
	public Vector3 pos;

	public PinConstraint(VerletParticle a) {
		this.a = a;
		pos = a.pos;
	}

	public void Relax(float stiffness, float dt, int iterations) {
		a.pos = pos;
	}
}

/// <summary>
/// A spring between a and b: it pulls them toward the distance they had when it was made, as
/// strongly as the composite's stiffness says (per second squared), and never lets them be farther
/// apart than maxDistance.
/// </summary>
public class DistanceConstraint : IVerletConstraint {
	public VerletParticle a;
	public VerletParticle b;
	public float restDistance;
	public float maxDistance;

	public DistanceConstraint(VerletParticle a, VerletParticle b, float maxDistance) {
		this.a = a;
		this.b = b;
		this.maxDistance = maxDistance;
		restDistance = Vector3.Distance(a.pos, b.pos);
	}

	public void Relax(float stiffness, float dt, int iterations) {
		float wa = a.m_pinned ? 0 : 1;
		float wb = b.m_pinned ? 0 : 1;
		if (wa + wb == 0) {
			return;
		}
		Vector3 delta = b.pos - a.pos;
		float distance = delta.magnitude;
		if (distance < 1e-6f) {
			return;
		}
		// The part of the gap closed in one step is stiffness * dt^2 (at most all of it), spread over
		// the passes of the step.
		float perStep = Math.Min(1f, Math.Max(0f, stiffness * dt * dt));
		float perPass = 1f - (float)Math.Pow(1f - perStep, 1.0 / iterations);
		float target = distance + (restDistance - distance) * perPass;
		if (target > maxDistance) {
			target = maxDistance;
		}
		Vector3 correction = delta * ((distance - target) / distance / (wa + wb));
		a.pos = a.pos + correction * wa;
		b.pos = b.pos - correction * wb;
	}
}

/// <summary>
/// A rope: particles moved by Verlet integration under Gravity, slowed by Friction (a damping rate
/// per second), then held by the constraints (pins first; the other constraints do not move a pinned particle).
/// </summary>
public class VerletComposite {
	private const int ITERATIONS = 4;

	public List<VerletParticle> particles = new List<VerletParticle>();
	public List<IVerletConstraint> constraints = new List<IVerletConstraint>();

	private float m_stiffness = 1;

	public Vector3 Gravity { get; set; }
	public float Friction { get; set; }

	public VerletComposite() {
		Gravity = new Vector3(0, -9.81f, 0);
		Friction = 1;
	}

	/// <summary>How strongly the distance constraints pull toward their rest distance (per second squared).</summary>
	public void SetStiffness(float stiffness) {
		m_stiffness = stiffness;
	}

	/// <summary>One simulation step of dt seconds (dt 0: only the pins are applied).</summary>
	public void ForceUpdate(float dt) {
		foreach (VerletParticle particle in particles) {
			particle.m_pinned = false;
		}
		foreach (IVerletConstraint constraint in constraints) {
			var pin = constraint as PinConstraint;
			if (pin != null) {
				pin.a.m_pinned = true;
			}
		}

		if (dt > 0) {
			float keep = (float)Math.Exp(-Math.Max(0f, Friction) * dt);
			Vector3 fall = Gravity * (dt * dt);
			foreach (VerletParticle particle in particles) {
				// A move made from outside since the last step carries the old velocity along.
				particle.m_prev = particle.m_prev + (particle.pos - particle.m_stepped);
				if (particle.m_pinned) {
					particle.m_prev = particle.pos;
					continue;
				}
				Vector3 velocity = (particle.pos - particle.m_prev) * keep;
				particle.m_prev = particle.pos;
				particle.pos = particle.pos + velocity + fall;
			}
			ApplyPins(dt);
			// Pinned particles weigh nothing in the other constraints, so they stay where pinned.
			for (int i = 0; i < ITERATIONS; i++) {
				foreach (IVerletConstraint constraint in constraints) {
					if (!(constraint is PinConstraint)) {
						constraint.Relax(m_stiffness, dt, ITERATIONS);
					}
				}
			}
		} else {
			ApplyPins(dt);
		}

		foreach (VerletParticle particle in particles) {
			particle.m_stepped = particle.pos;
		}
	}

	private void ApplyPins(float dt) {
		foreach (IVerletConstraint constraint in constraints) {
			if (constraint is PinConstraint) {
				constraint.Relax(m_stiffness, dt, ITERATIONS);
			}
		}
	}
}
