/*
 * Checks HelpService against settings kept in a fresh folder for each test. Hints turned off, and
 * tours marked not to show again, persist for a new service. A tour publishes a
 * CurrentHelpTipChangedEvent with each tip's index and count as the current tip moves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Events;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations;
using Xunit;

namespace DYMO.Core.Tests
{
	/// <summary>
	/// Each test gets an empty application-data folder (XDG_CONFIG_HOME on Linux); a service
	/// created with new after another reads what that one saved.
	/// </summary>
	public class HelpServiceTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own folder, and Dispose
		/// removes it along with everything saved inside.
		/// </summary>
		private readonly string _folder = Path.Combine(Path.GetTempPath(), "help-" + Guid.NewGuid().ToString("N"));

		public HelpServiceTests()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _folder);
		}

		public void Dispose()
		{
			if (Directory.Exists(_folder))
			{
				Directory.Delete(_folder, true);
			}
		}

		private static HintToken Token(string name)
		{
			return new HintToken { Name = name };
		}

		[Fact]
		public void AHintGivenToDontShowHintStaysHiddenForANewService()
		{
			new HelpService().DontShowHint(Token("AddButtonHint"));

			HelpService next = new HelpService();
			Assert.False(next.ShouldShowHint(Token("AddButtonHint")));
			// Only the named hint is hidden; other hints still show.
			Assert.True(next.ShouldShowHint(Token("IllegalDelete")));
		}

		[Fact]
		public void ATourPublishesEachTipWithItsPlaceAndNeighbours()
		{
			HelpService help = new HelpService();
			List<HelpTipBundle> bundles = new List<HelpTipBundle>();
			CurrentHelpTipChangedEvent ev = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>().Value.GetEvent<CurrentHelpTipChangedEvent>();
			// SameThread delivery fills the list synchronously, so it can be checked right after
			// the tour. The subscription is removed in finally because the event service is
			// shared.
			object subscription = ev.Subscribe(bundles.Add, DYMO.CrossPlatform.Services.ServiceImplementations.EventService.EDYMOEventType.SameThread);
			try
			{
				help.ShowHelpTips(EHelpTipsPage.DataMappingPage);
				Assert.Equal("ImportButton", help.CurrentHelpTipToken.Name);
				Assert.Null(help.PreviousHelpTipToken);
				help.CurrentHelpTipToken = help.NextHelpTipToken;
				// Two steps move from ImportButton through FirstDataBubble to MappingLabel, the
				// last of three tips, so there is no next tip.
				help.CurrentHelpTipToken = help.NextHelpTipToken;
				Assert.Equal("FirstDataBubble", help.PreviousHelpTipToken.Name);
				Assert.Null(help.NextHelpTipToken);

				// The same name in another tour keeps its place in the current one.
				help.ShowHelpTips(EHelpTipsPage.NewLabelPage);
				// A new token carrying the name of this tour's second tip matches by name, giving
				// index 1 of 2 and no next tip.
				help.CurrentHelpTipToken = Token("SelectConsumable");
				Assert.Null(help.NextHelpTipToken);
			}
			finally
			{
				ev.Unsubscribe(subscription);
			}

			Assert.Equal(new[] { "ImportButton", "FirstDataBubble", "MappingLabel", "SelectPrinter", "SelectConsumable" }, bundles.ConvertAll(b => b.HelpTipToken.Name));
			Assert.Equal(new[] { 0, 1, 2, 0, 1 }, bundles.ConvertAll(b => b.TipIndex));
			Assert.Equal(new[] { 3, 3, 3, 2, 2 }, bundles.ConvertAll(b => b.TipCount));
		}

		[Fact]
		public void DoNotShowAgainEndsTheCurrentTourAndRecordsItsPage()
		{
			HelpService help = new HelpService();
			Assert.True(help.ShouldShowHelpTips(EHelpTipsPage.DesignPage));
			help.ShowHelpTips(EHelpTipsPage.DesignPage);
			help.CurrentHelpTipToken = help.NextHelpTipToken;

			help.DoNotShowAgain(null);

			Assert.Null(help.CurrentHelpTipToken);
			Assert.Null(help.NextHelpTipToken);
			HelpService next = new HelpService();
			Assert.False(next.ShouldShowHelpTips(EHelpTipsPage.DesignPage));
			Assert.True(next.ShouldShowHelpTips(EHelpTipsPage.NewLabelPage));
			// The page record is kept apart from hints, so a hint with the same name as the page
			// still shows.
			Assert.True(next.ShouldShowHint(Token("DesignPage")));
		}
	}
}
