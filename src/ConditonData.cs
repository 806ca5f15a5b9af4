/*
 * Generic two-value pair with getters and setters; CropProp uses it to hold a requirement's
 * integer state and its text.
 */
using UnityEngine;

public class ConditonData<TYPE1, TYPE2>
{
    private TYPE1 type1;
    private TYPE2 type2;
    public ConditonData(TYPE1 type1, TYPE2 type2)
    {
        this.type1 = type1;
        this.type2 = type2;
    }
    public ConditonData() { }

    public TYPE1 Type1 { get { return type1; } set { type1 = value;} }
    public TYPE2 Type2 { get { return type2; } set { type2 = value;} }
}
