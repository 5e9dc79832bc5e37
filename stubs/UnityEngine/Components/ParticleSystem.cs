// Stand-in for UnityEngine.ParticleSystem with its EmissionModule, MainModule, MinMaxCurve and Particle (Unity engine), not the real thing: the system keeps its settings and the particles emitted into it or set on it; no simulation runs, so particles neither move nor age and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		readonly List<Particle> particles = new List<Particle>();
		bool emissionEnabled = true;
		MinMaxCurve rateOverTime = 10f;
		int maxParticlesValue = 1000;
		float durationValue = 5f;
		float lifetime = 5f;

		public Color startColor { get; set; } = Color.white;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;

		/// <summary>The constant lifetime that new particles start with (the main module's startLifetime).</summary>
		public float startLifetime
		{
			get { return lifetime; }
			set { lifetime = value; }
		}

		/// <summary>The constant emission rate (the emission module's rateOverTime).</summary>
		public float emissionRate
		{
			get { return rateOverTime.constant; }
			set { rateOverTime = value; }
		}

		public int particleCount { get { return particles.Count; } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public MainModule main { get { return new MainModule(this); } }

		/// <summary>Adds count particles at the system's position, up to maxParticles; they start with startLifetime left.</summary>
		public void Emit(int count)
		{
			for (int i = 0; i < count && particles.Count < maxParticlesValue; i++)
				particles.Add(new Particle { position = transform.position, remainingLifetime = lifetime });
		}

		/// <summary>Nothing is emitted over time, so there is nothing to stop; the particles stay.</summary>
		public void Stop() { }

		/// <summary>No simulation runs: particles neither move nor age.</summary>
		public void Simulate(float t, bool withChildren, bool restart) { }

		/// <summary>Copies the live particles into the array, as many as fit, and returns how many were copied.</summary>
		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, this.particles.Count);
			this.particles.CopyTo(0, particles, 0, n);
			return n;
		}

		/// <summary>The first size particles of the array become the system's particles.</summary>
		public void SetParticles(Particle[] particles, int size)
		{
			this.particles.Clear();
			for (int i = 0; i < size && i < particles.Length; i++) this.particles.Add(particles[i]);
		}

		/// <summary>A view onto the system's emission settings: writes go to the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system) { this.system = system; }

			public bool enabled
			{
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}

			public MinMaxCurve rateOverTime
			{
				get { return system.rateOverTime; }
				set { system.rateOverTime = value; }
			}
		}

		/// <summary>A view onto the system's main settings: writes go to the system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system) { this.system = system; }

			public int maxParticles
			{
				get { return system.maxParticlesValue; }
				set { system.maxParticlesValue = value; }
			}

			public float duration
			{
				get { return system.durationValue; }
				set { system.durationValue = value; }
			}

			public MinMaxCurve startLifetime
			{
				get { return system.lifetime; }
				set { system.lifetime = value.constant; }
			}
		}

		/// <summary>A value that is a constant or lies between two constants; curves are not kept. As in Unity, constant is constantMax.</summary>
		public struct MinMaxCurve
		{
			public MinMaxCurve(float constant)
			{
				constantMin = 0f;
				constantMax = constant;
			}

			public float constant
			{
				get { return constantMax; }
				set { constantMax = value; }
			}
			public float constantMin { get; set; }
			public float constantMax { get; set; }

			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
		}
	}
}
