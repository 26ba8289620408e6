using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	/// <summary>
	/// One-time hints and the tours of help tips. The names of hints not to show again and the
	/// pages whose tour is not to be shown again are saved, one a line, to a text file in the
	/// user's application-data folder, and read when the service is created.
	/// </summary>
	[DYMOExport(typeof(IHelpService), true)]
	public class HelpService : IHelpService
	{
		private const string HINT_PREFIX = "hint:";
		private const string TOUR_PREFIX = "tour:";

		// Each tour's token names, also the key prefixes of the tips' header and content.
		private static readonly Dictionary<EHelpTipsPage, string[]> _tours = new Dictionary<EHelpTipsPage, string[]>
		{
			{ EHelpTipsPage.DesignPage, new[] { "SelectPrinter", "SelectConsumable", "AddButton", "ObjectProperties", "AlignButtons", "HelpButton" } },
			{ EHelpTipsPage.DataMappingPage, new[] { "ImportButton", "FirstDataBubble", "MappingLabel" } },
			{ EHelpTipsPage.NewLabelPage, new[] { "SelectPrinter", "SelectConsumable" } }
		};

		private readonly string _filePath;
		private readonly HashSet<string> _savedLines = new HashSet<string>();
		private EHelpTipsPage? _currentPage;
		private HintToken _currentHelpTipToken;

		public HelpService()
		{
			_filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "LabelDesigner", "HelpHints.txt");
			try
			{
				if (File.Exists(_filePath))
				{
					_savedLines.UnionWith(File.ReadAllLines(_filePath));
				}
			}
			catch (Exception ex)
			{
				DYMOLog.Error(ex);
			}
		}

		public bool ShouldShowHint(HintToken token)
		{
			return !_savedLines.Contains(HINT_PREFIX + token.Name);
		}

		public void DontShowHint(HintToken token)
		{
			Save(HINT_PREFIX + token.Name);
		}

		/// <summary>
		/// Ends the tour of the token (the current one when null) and records its page.
		/// </summary>
		public void DoNotShowAgain(HintToken token)
		{
			string name = token != null ? token.Name : _currentHelpTipToken != null ? _currentHelpTipToken.Name : null;
			EHelpTipsPage? page = FindPage(name);
			if (page == null)
			{
				return;
			}
			Save(TOUR_PREFIX + page.Value);
			if (page == _currentPage)
			{
				_currentPage = null;
				_currentHelpTipToken = null;
			}
		}

		public void ShowHelpTips(EHelpTipsPage page)
		{
			_currentPage = page;
			CurrentHelpTipToken = new HintToken { Name = _tours[page][0] };
		}

		public bool ShouldShowHelpTips(EHelpTipsPage page)
		{
			return !_savedLines.Contains(TOUR_PREFIX + page);
		}

		public HintToken PreviousHelpTipToken
		{
			get { return Neighbour(-1); }
		}

		public HintToken NextHelpTipToken
		{
			get { return Neighbour(1); }
		}

		/// <summary>
		/// Setting a token of a tour publishes CurrentHelpTipChangedEvent with its place in the
		/// tour; null ends the tour.
		/// </summary>
		public HintToken CurrentHelpTipToken
		{
			get { return _currentHelpTipToken; }
			set
			{
				_currentPage = value == null ? null : FindPage(value.Name);
				_currentHelpTipToken = _currentPage == null ? null : value;
				if (_currentHelpTipToken != null)
				{
					string[] tour = _tours[_currentPage.Value];
					ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<CurrentHelpTipChangedEvent>().Publish(new HelpTipBundle
					{
						TipCount = tour.Length,
						TipIndex = Array.IndexOf(tour, value.Name),
						HelpTipToken = value
					});
				}
			}
		}

		/// <summary>
		/// The current page when its tour holds the name, else the first page whose tour does.
		/// </summary>
		private EHelpTipsPage? FindPage(string name)
		{
			if (_currentPage != null && _tours[_currentPage.Value].Contains(name))
			{
				return _currentPage;
			}
			foreach (KeyValuePair<EHelpTipsPage, string[]> tour in _tours)
			{
				if (tour.Value.Contains(name))
				{
					return tour.Key;
				}
			}
			return null;
		}

		private HintToken Neighbour(int offset)
		{
			if (_currentHelpTipToken == null)
			{
				return null;
			}
			string[] tour = _tours[_currentPage.Value];
			int index = Array.IndexOf(tour, _currentHelpTipToken.Name) + offset;
			return index >= 0 && index < tour.Length ? new HintToken { Name = tour[index] } : null;
		}

		private void Save(string line)
		{
			if (!_savedLines.Add(line))
			{
				return;
			}
			try
			{
				Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
				File.AppendAllLines(_filePath, new[] { line });
			}
			catch (Exception ex)
			{
				DYMOLog.Error(ex);
			}
		}
	}
}
