/*
 * Base for data models that carry a Guid identity, set once at construction and exposed read-only.
 */
using UnityEngine;
using System;

namespace BrakeToWinModel 
{
	public class AbstractDataDrivenModel
	{
		private Guid m_modelID = Guid.Empty;
		
		public AbstractDataDrivenModel(Guid modelID) 
		{
			m_modelID = modelID;
		}

		public Guid modelID
		{
			get
			{
				return m_modelID;
			}
		}
	}
}
