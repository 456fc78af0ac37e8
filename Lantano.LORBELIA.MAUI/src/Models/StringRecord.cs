/*
 * Pairs a string ID and a name with an integer sort order, which defaults to 0.
 */
namespace Lantano.LORBELIA.MAUI.Models;

public class StringRecord : BaseModel
{
    public StringRecord() { }
    public StringRecord(string id, string name, int sort = 0)
    {
        ID = id;
        Name = name;
        Sort = sort;
    }

    public string ID { get; set; }
    public string Name { get; set; }
    public int Sort {  get; set; }
}
