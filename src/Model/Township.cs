/*
 * Defines a SQLite-mapped township row carrying a division link, plus a plain township shape that
 * has the same naming fields but no division field.
 */
namespace TelmeNo.Model
{
	[SQLite.TableAttribute("Townships")]
	public class Townships
	{
		/// <summary>
		/// The string primary key, so each row's Township_ID must be unique within the table.
		/// </summary>
		[SQLite.PrimaryKeyAttribute()]
		[SQLite.ColumnAttribute("Township_ID")]
		public string Township_ID { get; set; }
		[SQLite.MaxLengthAttribute(255)]
		[SQLite.ColumnAttribute("Name")]
		public string Name { get; set; }
		[SQLite.MaxLengthAttribute(500)]
		[SQLite.ColumnAttribute("Name_Myanmar")]
		public string Name_Myanmar { get; set; }
		[SQLite.MaxLengthAttribute(500)]
		[SQLite.ColumnAttribute("Name_Myanmar3")]
		public string Name_Myanmar3 { get; set; }
		/// <summary>
		/// Has no column attribute, so SQLite-net maps it under its property name.
		/// </summary>
		public string Division_ID { get; set; }
		public Townships ()
		{
		}
	}
	public class Township
	{
		public string Township_ID { get; set; }
		public string Name { get; set; }
		public string Name_Myanmar { get; set; }
		public string Name_Myanmar3 { get; set; }
		public Township ()
		{
		}
	}
}
