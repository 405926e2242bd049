/*
 * Checks CSVReader's access by header name: after ReadHeader, each Read moves to the next row, and
 * a missing cell or an unknown column reads as 0 or empty.
 */
using System.Text;
using Xunit;

public class TableTests
{
	[Fact]
	public void CsvRowsAreReadByHeaderName()
	{
		CSVReader reader = new CSVReader(Encoding.UTF8.GetBytes("id,,name,lv\n7,x,Slime,3\n8,y,Orc\n"));
		reader.ReadHeader();
		Assert.True(reader.Read());
		Assert.Equal(7, reader.GetInt("id"));
		Assert.Equal("Slime", reader.GetString("name"));
		Assert.True(reader.Read());
		// The row "8,y,Orc" ends before the lv column, so its missing cell reads as 0.
		Assert.Equal(0, reader.GetInt("lv"));
		Assert.Equal(string.Empty, reader.GetString("nope"));
		Assert.False(reader.Read());
	}
}
