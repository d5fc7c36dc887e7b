/*
 * Stores a user's contact details and compares them by value. Every constructor leaves each string
 * field non-null by turning null into an empty string. Equality requires all seven fields to
 * match, and the hash combines the same fields, so equal objects hash alike.
 */
using System;

public class UserInformations
{
    public string LastName;
    public string FirstName;
    public string Address;
    public string City;
    public int ZipCode;
    public string Mail;
    public string PhoneNumber;

    public UserInformations()
    {
        LastName = string.Empty;
        FirstName = string.Empty;
        Address = string.Empty;
        City = string.Empty;
        // -1 is also the ZipCode the parameterized constructor uses when zipCode is omitted.
        ZipCode = -1;
        Mail = string.Empty;
        PhoneNumber = string.Empty;
    }

    public UserInformations(string lastName,
        string firstName = "",
        string address = "",
        string city = "",
        int zipCode = -1,
        string mail = "",
        string phoneNumber = "")
    {
        // A null argument becomes an empty string, so a user built with null equals one built with
        // empty strings.
        LastName = lastName != null ? (lastName.Clone() as string) : string.Empty;
        FirstName = firstName != null ? (firstName.Clone() as string) : string.Empty;
        Address = address != null ? (address.Clone() as string) : string.Empty;
        City = city != null ? (city.Clone() as string) : string.Empty;
        ZipCode = zipCode;
        Mail = mail != null ? (mail.Clone() as string) : string.Empty;
        PhoneNumber = phoneNumber != null ? (phoneNumber.Clone() as string) : string.Empty;
    }

    public UserInformations(UserInformations other)
    {
        LastName = other.LastName != null ? (other.LastName.Clone() as string) : string.Empty;
        FirstName = other.FirstName != null ? (other.FirstName.Clone() as string) : string.Empty;
        Address = other.Address != null ? (other.Address.Clone() as string) : string.Empty;
        City = other.City != null ? (other.City.Clone() as string) : string.Empty;
        // The copy keeps the ZipCode as is, including -1.
        ZipCode = other.ZipCode;
        Mail = other.Mail != null ? (other.Mail.Clone() as string) : string.Empty;
        PhoneNumber = other.PhoneNumber != null ? (other.PhoneNumber.Clone() as string) : string.Empty;
    }

    public UserInformations Clone()
    {
        return new UserInformations(this);
    }


    public static bool operator ==(UserInformations _this, UserInformations other)
    {
        // If both are null, or both are same instance, return true.
        if (ReferenceEquals(_this, null))
        {
            // Two null references are equal; null and an object are not.
            return ReferenceEquals(other, null);
        }

        return _this.Equals(other);
    }

    public static bool operator !=(UserInformations _this, UserInformations other)
    {
        return !(_this == other);
    }

    public override bool Equals(object obj)
    {
        // Requires an exact type match, so an instance of a derived type never compares equal.
        if (obj == null || GetType() != obj.GetType())
        {
            return false;
        }

        UserInformations other = obj as UserInformations;
        // String == is an ordinal, case-sensitive comparison, and all seven fields must match.
        return
        LastName == other.LastName &&
        FirstName == other.FirstName &&
        Address == other.Address &&
        City == other.City &&
        ZipCode == other.ZipCode &&
        Mail == other.Mail &&
        PhoneNumber == other.PhoneNumber;
    }

    public override int GetHashCode()
    {
        // XOR of the field hashes, built only from values that Equals compares, so equal objects
        // get equal hashes; it requires every string field to be non-null, which the constructors
        // ensure.
        return
        LastName.GetHashCode() ^
        FirstName.GetHashCode() ^
        Address.GetHashCode() ^
        City.GetHashCode() ^
        ZipCode.GetHashCode() ^
        Mail.GetHashCode() ^
        PhoneNumber.GetHashCode();
    }
}
