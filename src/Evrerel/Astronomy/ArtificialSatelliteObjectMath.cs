/*
 * Gives a satellite's position from one or more two-line element sets. A date is first clamped
 * into the valid range. The latest set with an earlier epoch is then propagated to it, and the
 * result is scaled and rotated. The constructor allows 365 days either side of the first set's
 * epoch and estimates OrbitSize from two positions half a period apart.
 */
using UnityEngine;
using Evrerel.MathLib;
using Evrerel.Astronomy.Planets.Celestia.Rotation;
using Zeptomoby.OrbitTools;
using System.Collections.Generic;

namespace Evrerel.Astronomy
{
public partial class ArtificialSatelliteObjectMath : IBodyMath
{
		Orbit _orbit;
		List<Orbit> _orbits;
		double _orbitSize;
		public double minDate;
		public double maxDate;
		public ArtificialSatelliteObjectMath(Orbit orbit)
		{			
			Julian firstEarthSatDate = new Julian(1957, 1.0);	
			minDate = firstEarthSatDate.Date;
			_orbit = orbit;
			minDate = _orbit.Epoch.Date - 365;
			maxDate = _orbit.Epoch.Date + 365;
			var atEpoch = GetPosition(_orbit.Epoch.Date);
			var halfPeriodLater = GetPosition(_orbit.Epoch.Date + OrbitPeriod(0) * 0.5);
			_orbitSize = Vector3D.Distance(atEpoch, halfPeriodLater) ;
			
		}
	

		public static QuaternionD J2000EquatorFrameRot = QuaternionD.AngleAxis(-0.4090928022894658, Vector3D.right);
		#region IBodyMath implementation
		public bool HasRotation ()
		{
			return false;
		}
		
		public Vector3D GetPosition (double jd)
		{
			if(jd < minDate )
				jd = minDate;
			else
				if(jd > maxDate)
					jd = maxDate;
			Orbit orbit = _orbit;
			if(_orbits != null){
				// _orbits is kept sorted by epoch, so this picks the most recent set before jd and
				// falls back to the first set.
				orbit = _orbits.FindLast(o=>o.Epoch.Date < jd);
				if(orbit == null)
					orbit = _orbits[0];
			}
			var minutes = (jd - orbit.Epoch.Date) * 24 * 60;
			var pos = orbit.getPosition(minutes);
			pos.SetUnitsKm();
			var v3 = pos.Position;
			// Scales so that 6371 km becomes one unit; the axis swap and J2000EquatorFrameRot then
			// give the returned frame.
			v3.Mul(1.0/6371);
			var position = new Vector3D(-v3.X,v3.Z,-v3.Y);
			position = J2000EquatorFrameRot * position;
			// Positions nearer than 1.08 units are pushed out to 1.08 along the same direction.
			if(position.magnitude < 1.08f)
				position = 1.08f * position.normalized;

			return position;
		}
		
		public virtual double OrbitPeriod (double jd)
		{
			return _orbit.Period.TotalDays;
		}
		
		public virtual double OrbitSize (double jd)
		{
			return _orbitSize;
		}
		
		public double RotationPeriod {
			get {
				return 0;
			}
		}
		
		public bool Validate (double jd)
		{
			return jd >= minDate && jd <= maxDate;
		}
		
		public virtual double MaxValidDate {
			get {
				return maxDate;
			}
		}
		
		public virtual double MinValidDate {
			get {
				return minDate;
			}
		}
		#endregion
		/// <summary>
		/// Inserts each set after any with an equal or earlier epoch, keeping the list ascending.
		/// minDate moves to the earliest epoch; maxDate stays. If the first call passes an empty
		/// list, _orbits stays empty and _orbits[0] throws.
		/// </summary>
		public void AddTles(List<Orbit> tles)
		{
			if(_orbits == null)
				_orbits = new List<Orbit>();
			foreach(var orbit in tles){
				var index = _orbits.FindIndex(o => o.Epoch.Date > orbit.Epoch.Date);
				if(index < 0)
					index = _orbits.Count;
			
				_orbits.Insert(index, orbit);
			}
			minDate = _orbits[0].Epoch.Date;
		}
		
		public string NoradId
		{
			get{return _orbit.SatNoradId;}
		}

		public virtual OrbitCache Cache {
			get {
				return null;
			}
			set {
			}
		}
		
		public virtual double Curvature {
			get {
				return 100;
			}
		}
	}
}
