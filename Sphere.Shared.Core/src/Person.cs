/*
 * Mutable holder of a person's three name parts; the parameterless constructor leaves all three
 * null.
 */
namespace Sphere.Shared.Core
{
	public class Person
	{
		public Person()
		{
		}

		public Person(string lastName, string firstName, string middleName)
		{
			LastName = lastName;
			FirstName = firstName;
			MiddleName = middleName;
		}

		public string LastName { get; set; }
		public string FirstName { get; set; }
		public string MiddleName { get; set; }
	}
}
