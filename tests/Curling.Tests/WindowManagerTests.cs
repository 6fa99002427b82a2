using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The dialog stack every confirm box and native-dialog answer runs through (WindowManager in Manager.cs)
public class WindowManagerTests
{
	[Fact]
	public void AnswerGoesToTopWindowWhichCloses_AndTheOneBelowComesBack()
	{
		EngineHost.Reset();
		WindowManager.activeWindows.Clear();
		WindowManager.windowsDelegats.Clear();
		var answers = new List<string>();
		GameObject info = new GameObject("info"), below = new GameObject("below"), top = new GameObject("top");

		WindowManager.RegisterNewWindow(info, null);
		WindowManager.RegisterNewWindow(below, b => answers.Add("below " + b));
		EngineHost.Step();
		Assert.True(info == null);	// a window without a callback gives way to the next one
		Assert.Single(WindowManager.activeWindows);

		WindowManager.RegisterNewWindow(top, b => answers.Add("top " + b));
		Assert.False(below.activeSelf);
		Assert.True(WindowManager.IsExistWindowWithNeedAnswer());

		WindowManager.CallDelegateForCurrentWindow(WindowManager.PressedButton.ButtonCancel);
		EngineHost.Step();
		Assert.Equal(new[] { "top ButtonCancel" }, answers);
		Assert.True(top == null);
		Assert.True(below.activeSelf);
		Assert.Single(WindowManager.activeWindows);
	}
}
