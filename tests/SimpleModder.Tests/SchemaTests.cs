/*
 * Checks the XML schemas embedded in the SimpleModder assembly: the game's PartList.xml and
 * SolarSystem.xml must pass, and a document with an undeclared root element must fail.
 */
using SimpleModder.ViewModels;
using System.IO;
using System.Resources;
using System.Xml;
using Xunit;

namespace SimpleModder.Tests
{
	public class SchemaTests
	{
		// Validates as ModValidationWindow.ValidateXml does, with the schemas that its pack URIs reach.
		private static string Validate(string xml)
		{
			string errors = string.Empty;
			XmlDocument xmlValidator = new XmlDocument();
			xmlValidator.XmlResolver = null;
			xmlValidator.LoadXml(xml);
			// WPF stores compiled resources under the assembly name plus ".g", with resource paths
			// in lowercase.
			ResourceManager resources = new ResourceManager("SimpleModder.g", typeof(Game).Assembly);
			foreach (string schemaName in new[] { "solarsystem.xsd", "partlist.xsd" })
			{
				using (Stream xmlSchema = resources.GetStream("resources/schemas/" + schemaName))
				{
					using (XmlReader schemaReader = XmlReader.Create(xmlSchema))
					{
						xmlValidator.Schemas.Add(null, schemaReader);
					}
				}
			}
			// Each validation message is appended, so an empty string means the document passed
			// both schemas.
			xmlValidator.Validate((s, e) => errors += e.Message);
			return errors;
		}

		[Fact]
		public void AcceptsTheGamesFilesAndRejectsAnotherRoot()
		{
			Assert.Equal(string.Empty, Validate(File.ReadAllText("PartList.xml")));
			Assert.Equal(string.Empty, Validate(File.ReadAllText("SolarSystem.xml")));
			Assert.Contains("not declared", Validate("<Craft><Part /></Craft>"));
		}
	}
}
