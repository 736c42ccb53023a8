/*
 * Uses each fragment the way game code would: it calls the request and redirection delegates and
 * an adding-new handler, reads enum values and parses a method name. A fragment that stops
 * compiling or changes a value fails here, and Direction.Reverse must stay -1.
 */
using System;
using Xunit;

// The vendored fragments compile into the game and can be used.
public class FragmentsTests {
	[Fact]
	public void DelegatesEnumsAndInterfacesWork() {
		bool finished = false;
		// finished becomes true only when both arguments are non-null, so the assert also checks
		// that the arguments reach the delegate.
		MelnoFen.OnRequestFinishedDelegate done = (request, response) => finished = request != null && response != null;
		done(new MelnoFen.HTTPRequest(), new MelnoFen.HTTPResponse());
		Assert.True(finished);
		MelnoFen.OnBeforeRedirectionDelegate redirect = (request, response, uri) => uri.Host == "localhost";
		Assert.True(redirect(null, null, new Uri("http://localhost/x")));

		object sender = null;
		Newtonsoft.Json.ObservableSupport.AddingNewEventHandler adding = (s, e) => sender = s;
		adding(this, new Newtonsoft.Json.ObservableSupport.AddingNewEventArgs());
		Assert.Same(this, sender);

		Assert.Equal(-1, (int)AnimationOrTween.Direction.Reverse);
		Assert.Equal(2, (int)ChartboostSDK.CBLevelType.CURRENT_AREA);
		Assert.Equal(MelnoFen.HTTPMethods.Post, Enum.Parse<MelnoFen.HTTPMethods>("Post"));

	}
}
