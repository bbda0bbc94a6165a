namespace SlideSound.My {
	/// <summary>
	/// The default form instance that Main runs: made on first use, and made again once the
	/// old one is disposed.
	/// </summary>
	internal static class MyProject {
		internal static class Forms {
			static SlideSound.Form1 m_Form1;

			internal static SlideSound.Form1 Form1 {
				get {
					if (m_Form1 == null || m_Form1.IsDisposed) {
						m_Form1 = new SlideSound.Form1();
					}
					return m_Form1;
				}
			}
		}
	}
}
