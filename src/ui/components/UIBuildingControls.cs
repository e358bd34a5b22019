/*
 * Keeps one building panel visible at a time: each Show method first hides all ten panels listed
 * in Awake, then activates or opens one. It also forwards the buildingEvent calls of the factory
 * and extractor panels to this component's own factoryEvent and extractorEvent.
 */
using meldenex.data;
using meldenex.industry;
using meldenex.industry.transport;
using meldenex.ui.panels;

namespace meldenex.ui.components
{
	using System.Collections.Generic;
	using UnityEngine;

	public class UIBuildingControls : MonoBehaviour
	{
		public UIFactory.BuildingEvent factoryEvent;
		public UIExtractor.BuildingEvent extractorEvent;


		public UICreate create;
		public UIFactory factory;
		public UIExtractor extractor;
		public UIStation station;
		public UIMetropolis metropolis;
		public UIUnlock unlock;
		public UILaunchPad launchPad;
		public UITrain train;
		public UIFabricator fabricator;
		public UIWarehouse warehouse;

		/// <summary>
		/// Built once in Awake, with pL holding its count, so the list must not change after Awake.
		/// </summary>
		List<Component> panels;
		int pI, pL;

		void Awake()
		{
			factory.buildingEvent += OnFactoryEvent;
			extractor.buildingEvent += OnExtractorEvent;

			panels = new List<Component>()
			{
				create, factory, extractor, station, metropolis, launchPad, train, unlock, fabricator, warehouse
			};

			pL = panels.Count;

			ShowNone();
		}

		public void ShowNone()
		{
			for (pI = 0; pI < pL; pI++)
				panels[pI].gameObject.SetActive(false);
		}

		public void ShowCreate()
		{
			ShowNone();

			create.Open();
			create.TickUpdate();
		}

		public void ShowTrain(Train train)
		{
			ShowNone();

			this.train.gameObject.SetActive(true);
			this.train.Open(train);
		}

		/// <summary>
		/// Activates the panel without calling Open on it; a type with no case here leaves every
		/// panel hidden.
		/// </summary>
		public void ShowType(BuildingType type)
		{
			ShowNone();

			switch(type)
			{
				case BuildingType.Extractor:
					extractor.gameObject.SetActive(true);
					break;

				case BuildingType.Factory:
					factory.gameObject.SetActive(true);
					break;

				case BuildingType.Station:
					station.gameObject.SetActive(true);
					break;

				case BuildingType.Metropolis:
					metropolis.gameObject.SetActive(true);
					break;

				case BuildingType.Unlock:
					unlock.gameObject.SetActive(true);
					break;

				case BuildingType.LaunchPad:
					launchPad.gameObject.SetActive(true);
					break;

				case BuildingType.Fabricator:
					fabricator.gameObject.SetActive(true);
					break;

				case BuildingType.Warehouse:
					warehouse.gameObject.SetActive(true);
					break;
			}
		}

		void OnFactoryEvent(BuildingEventType type)
		{
			// Nothing is forwarded when no handler is attached.
			if (factoryEvent != null)
				factoryEvent(type);
		}

		void OnExtractorEvent(BuildingEventType type)
		{
			if (extractorEvent != null)
				extractorEvent(type);
		}
	}
}
