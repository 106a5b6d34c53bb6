/*
 * One ghost sample: a position, a rotation as x, y, z, w components and a time, stored as public
 * floats that the getters return unchanged. The parameterless constructor leaves every field zero,
 * and [Serializable] marks the type for .NET serialization.
 */
#region Using
using System;
using System.Runtime.Serialization.Formatters.Binary;

using CaltaNex;
using BrakeToWinModel;

using UnityEngine;
#endregion

namespace BriteNex
{
	[Serializable]	
	public class GhostModel 
	{
		public	float m_positionX;
		public	float m_positionY;
		public	float m_positionZ;
		public	float m_rotationX;
		public	float m_rotationY;
		public	float m_rotationZ;
		public	float m_rotationW;
		public	float m_time;
		
		public GhostModel() 
		{
			
		}

		/// <summary>
		/// The argument order matches the order the readers parse values in: position x, y, z, then
		/// rotation x, y, z, w, then time.
		/// </summary>
		public GhostModel(float positionX, float positionY, float positionZ, float rotationX, float rotationY, float rotationZ, float rotationW, float pTime) 
		{
			m_positionX = positionX;
			m_positionY = positionY;
			m_positionZ = positionZ;
			m_rotationX = rotationX;
			m_rotationY = rotationY;
			m_rotationZ = rotationZ;
			m_rotationW = rotationW;
			m_time = pTime;
		}

		public float GetPositionX() {
			return m_positionX;
		}

		public float GetPositionY() {
			return m_positionY;
		}

		public float GetPositionZ() {
			return m_positionZ;
		}

		public float GetRotationX() {
			return m_rotationX;
		}

		public float GetRotationY() {
			return m_rotationY;
		}

		public float GetRotationZ() {
			return m_rotationZ;
		}

		public float GetRotationW() {
			return m_rotationW;
		}

		public float GetTime() {
			return m_time;
		}
	}
}
