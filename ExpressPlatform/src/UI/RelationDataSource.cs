/*
 * Holds a list of relations and filters it for a UI by six criteria: sender company, receiver
 * company, relation type, activity flag, declaration flag and partner ILN. The constructor builds
 * the option lists from all relations, each headed by the all-items choice, and sets every
 * criterion to that choice. Each selection setter stores its value and calls SetSelectedItems.
 * That method reapplies every criterion to Items, stores the matches in SelectedItems and rebuilds
 * the Selected* option lists from the matches alone, so each list offers only values that still
 * occur.
 */
using System.Collections.Generic;
using System.Linq;
using Connector.Common;
using Ninject.Infrastructure.Language;

namespace ExpressPlatform.UI
{
	internal class RelationDataSource
	{
		private const string RelationIsActive = "Активна";
		private const string RelationIsNotActive = "Неактивна";

		private const string TitleIsActive = "Включен";
		private const string TitleIsNotActive = "Отключен";

		internal List<IRelation> Items { get; set; }
		internal List<IRelation> SelectedItems { get; set; }

		internal List<string> SenderCompanies { get; set; }
		internal List<string> SelectedSenderCompanies { get; set; }

		internal List<string> ReceiverCompanies { get; set; }
		internal List<string> SelectedReceiverCompanies { get; private set; }

		internal List<string> RelationTypes { get; set; }
		internal List<string> SelectedRelationTypes { get; set; }

		internal List<string> SelectedActivityRelations { get; set; }
		internal List<string> SelectedPartnerIlns { get; set; }
		internal List<string> SelectedActivityTitles { get; set; }

		/// <summary>
		/// Each selection is compared by value against this text in SetSelectedItems; a criterion
		/// equal to it is skipped rather than filtered.
		/// </summary>
		internal string AllItemsChoice
		{
			get { return "<Все>"; }
		}

		/// <summary>
		/// Both fixed lists start with the same text as AllItemsChoice, so their first entry is the
		/// constructor's default selection and means no filtering.
		/// </summary>
		internal List<string> ActivityTitles = new List<string>
		{
			"<Все>",

			TitleIsActive,
			TitleIsNotActive
		};

		internal List<string> ActivityRelations = new List<string>
		{
			"<Все>",
			
			RelationIsActive,
			RelationIsNotActive
		};

		private string _selectedSenderCompany;
		/// <summary>
		/// Every setter below triggers a full refilter, so assigning several criteria in a row
		/// refilters once per assignment.
		/// </summary>
		internal string SelectedSenderCompany
		{
			get { return _selectedSenderCompany; }
			set
			{
				_selectedSenderCompany = value;
				SetSelectedItems();
			}
		}

		private string _selectedReceiverCompany;
		internal string SelectedReceiverCompany
		{
			get { return _selectedReceiverCompany; }
			set
			{
				_selectedReceiverCompany = value;
				SetSelectedItems();
			}
		}

		private string _selectedRelationType;
		internal string SelectedRelationType
		{
			get { return _selectedRelationType; }
			set
			{
				_selectedRelationType = value;
				SetSelectedItems();
			}
		}

		private string _selectedActivity;
		internal string SelectedActivityRelation
		{
			get { return _selectedActivity; }
			set
			{
				_selectedActivity = value;
				SetSelectedItems();
			}
		}

		private string _selectedTitle;
		internal string SelectedTitle
		{
			get { return _selectedTitle; }
			set
			{
				_selectedTitle = value;
				SetSelectedItems();
			}
		}

		private string _selectedPartnerIln;
		internal string SelectedPartnerIln
		{
			get { return _selectedPartnerIln; }
			set
			{
				_selectedPartnerIln = value;
				SetSelectedItems();
			}
		}

		/// <summary>
		/// Option lists keep only non-empty values, drop duplicates and sort by the default string
		/// order; for example, sender companies B, A, B and empty give &lt;Все&gt;, A, B.
		/// SelectedItems starts as the same list object as Items. The narrowed lists
		/// SelectedSenderCompanies, SelectedReceiverCompanies, SelectedRelationTypes,
		/// SelectedActivityRelations and SelectedActivityTitles are assigned only by
		/// SetSelectedItems.
		/// </summary>
		internal RelationDataSource(IEnumerable<IRelation> data)
		{
			Items = data.ToList();
			SelectedItems = Items;

			SenderCompanies = new List<string> { AllItemsChoice };
			SenderCompanies.AddRange(Items
				.Select(s => s.DescriptionSourceCompany)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s));

			ReceiverCompanies = new List<string> { AllItemsChoice };
			ReceiverCompanies.AddRange(Items
				.Select(s => s.DescriptionTargetCompany)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s));

			RelationTypes = new List<string> { AllItemsChoice };
			RelationTypes.AddRange(Items
				.Select(s => s.DescriptionType)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s));

			SelectedPartnerIlns = new List<string> { AllItemsChoice };
			SelectedPartnerIlns.AddRange(Items
				.Select(s => s.PartnerIln)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s));

			// The backing fields are set directly rather than through the setters, so no filtering
			// runs during construction.
			_selectedSenderCompany = SenderCompanies.FirstOrDefault();
			_selectedReceiverCompany = ReceiverCompanies.FirstOrDefault();
			_selectedRelationType = RelationTypes.FirstOrDefault();
			_selectedActivity = ActivityRelations.FirstOrDefault();
			_selectedTitle = ActivityTitles.FirstOrDefault();
			_selectedPartnerIln = SelectedPartnerIlns.FirstOrDefault();
		}

		private void SetSelectedItems()
		{
			// Filters are chained lazily and combined with AND; nothing is evaluated until the
			// ToList below.
			var items = Items.ToEnumerable();

			if (_selectedSenderCompany != AllItemsChoice)
			{
				items = items.Where(s => s.DescriptionSourceCompany == _selectedSenderCompany);
			}

			if (_selectedReceiverCompany != AllItemsChoice)
			{
				items = items.Where(s => s.DescriptionTargetCompany == _selectedReceiverCompany);
			}

			if (_selectedRelationType != AllItemsChoice)
			{
				items = items.Where(s => s.DescriptionType == _selectedRelationType);
			}

			// Only the two activity labels filter; any other value, including the all-items
			// choice, leaves items unchanged. The title switch below works the same way on
			// WithDeclaration.
			switch (_selectedActivity)
			{
				case RelationIsActive:
				{
					items = items.Where(s => s.Activity);
					break;
				}
				case RelationIsNotActive:
				{
					items = items.Where(s => !s.Activity);
					break;
				}
			}

			switch (_selectedTitle)
			{
				case TitleIsActive:
				{
					items = items.Where(s => s.WithDeclaration);
					break;
				}
				case TitleIsNotActive:
				{
					items = items.Where(s => !s.WithDeclaration);
					break;
				}
			}

			if (_selectedPartnerIln != AllItemsChoice)
			{
				items = items.Where(s => s.PartnerIln == _selectedPartnerIln);
			}

			// Materialized once, so every option list built below reads the same set of matches.
			SelectedItems = items.ToList();

			SelectedSenderCompanies = SelectedItems
				.Select(s => s.DescriptionSourceCompany)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s)
				.ToList();
			// The all-items choice is inserted after sorting so it always stays first, whatever
			// the company names are.
			SelectedSenderCompanies.Insert(0, AllItemsChoice);

			SelectedReceiverCompanies = SelectedItems
				.Select(s => s.DescriptionTargetCompany)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s)
				.ToList();
			SelectedReceiverCompanies.Insert(0, AllItemsChoice);

			SelectedRelationTypes = SelectedItems
				.Select(s => s.DescriptionType)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s)
				.ToList();
			SelectedRelationTypes.Insert(0, AllItemsChoice);

			SelectedActivityRelations = new List<string> { AllItemsChoice };
			// Distinct flag values among the matches decide the offer: two values give both
			// labels, one value gives only its own label. When nothing matches, the list is empty,
			// Contains(true) is false, and the inactive label is added.
			var activityRelations = SelectedItems
				.Select(s => s.Activity).Distinct().ToList();
			if (activityRelations.Count > 1)
			{
				SelectedActivityRelations.AddRange(new[] { RelationIsActive, RelationIsNotActive });
			}
			else
			{
				SelectedActivityRelations.Add(activityRelations.Contains(true) ? RelationIsActive : RelationIsNotActive);
			}

			SelectedActivityTitles = new List<string> { AllItemsChoice };
			var activityTitles = SelectedItems
				.Select(s => s.WithDeclaration).Distinct().ToList();
			if (activityTitles.Count > 1)
			{
				SelectedActivityTitles.AddRange(new[] { TitleIsActive, TitleIsNotActive });
			}
			else
			{
				SelectedActivityTitles.Add(activityTitles.Contains(true) ? TitleIsActive : TitleIsNotActive);
			}

			// Replaces the list the constructor built from all relations, so after the first
			// refilter it holds only ILNs of the matching relations.
			SelectedPartnerIlns = SelectedItems
				.Select(s => s.PartnerIln)
				.Where(s => !string.IsNullOrEmpty(s))
				.Distinct()
				.OrderBy(s => s)
				.ToList();
			SelectedPartnerIlns.Insert(0, AllItemsChoice);
		}
	}
}
