/*
 * Holds a fuel-card enquiry form's fields on top of the name, email and telephone fields that
 * ContactInformationBase provides. Setters store the value and then call OnPropertyChanged with
 * the property's name. BusinessDecisionMaker also keeps the DecisionMaker text in step as "Y" or
 * "N". ClearValue puts the form back to its starting state.
 */
using System;

namespace PelvoRio
{
    public class EnquiryFuelcardInformation : ContactInformationBase
	{
		private string _JobTitle = string.Empty;
		private string _CompanyName = string.Empty;
		private string _Postcode = string.Empty;
		/// <summary>
		/// Starts as "N" to match BusinessDecisionMaker's default of false.
		/// </summary>
		private string _DecisionMaker = "N";
		private bool _BusinessDecisionMaker;

		public String JobTitle
		{
			get { return _JobTitle; }
			set
			{
				_JobTitle = value;
				OnPropertyChanged("JobTitle");
			}
		}

		public String CompanyName
		{
			get { return _CompanyName; }
			set
			{
				_CompanyName = value;
				OnPropertyChanged("CompanyName");
			}
		}

		public String Postcode
		{
			get { return _Postcode; }
			set
			{
				_Postcode = value;
				OnPropertyChanged("Postcode");
			}
		}

		public String DecisionMaker
		{
			get { return _DecisionMaker; }
			set
			{
				// Stores the value without calling OnPropertyChanged.
				_DecisionMaker = value;
			}
		}

		public bool BusinessDecisionMaker
		{
			get { return _BusinessDecisionMaker; }
			set
			{
				_BusinessDecisionMaker = value;

				OnPropertyChanged("BusinessDecisionMaker");
				// Setting true stores "Y", and setting false stores "N".
				DecisionMaker = value == true ? "Y" : "N";
			}
		}

		public void ClearValue()
		{
			Name = "";
			Email = "";
			Telephone = "";
			JobTitle = "";
			Postcode = "";
			DecisionMaker = "N";
			CompanyName = "";
			// Setting the flag to false writes "N" to DecisionMaker a second time, so the two
			// fields finish in agreement.
			BusinessDecisionMaker = false;
		}
	}
}
