/*
 * Binary-serializable record that FeatureManager writes to and reads back from a document's cache
 * directory. It holds the per-page feature lists of one document together with the regex they were
 * extracted with. A stored entry is reused only when its Regex equals the regex of the new
 * request.
 */
using System;
using System.Collections.Generic;

namespace valreza.DocumentClassifier.ManagerKlassen.Cache
{
	/// <summary>
    /// Cache für Featureextraktion
    /// </summary>
    [Serializable]
	public class FeatureCache
	{

		#region Private Fields

		private string file;
        /// <summary>
        /// Keys are the OCR page numbers. Each value is the feature list extracted for that page.
        /// </summary>
        private Dictionary<int, List<IBayesFeature>> features;
		/// <summary>
		/// Starts as an empty string rather than null. A cache whose Regex was never assigned
		/// therefore matches only a request with an empty regex, not one with a null regex.
		/// </summary>
		private string regex = string.Empty;

		#endregion

		#region Public Properties

		/// <summary>
		/// Datei
		/// </summary>
		public string File
		{
			get { return file; }
			set { file = value; }
		}

		/// <summary>
		/// der Regex falls Keywordfeatures angelegt werden soll
		/// </summary>
		public string Regex
		{
			get { return regex; }
			set { regex = value; }
		}

		/// <summary>
		/// Dictionary der Features nach Seiten getrennt
		/// </summary>
		public Dictionary<int, List<IBayesFeature>> Features
		{
			get { return features; }
			set { features = value; }
		}

		#endregion

		#region Constructors
		
        /// <summary>
        /// Konstruktor
        /// </summary>
        public FeatureCache()
		{
		}

		#endregion

	}
}
