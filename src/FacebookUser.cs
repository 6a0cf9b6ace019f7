/*
 * Holds a user's id and name as public serializable string fields.
 */
using System;

[Serializable]
public class FacebookUser
{
    public string id;
    public string name;
}
