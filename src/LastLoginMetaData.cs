/*
 * Records the last login's email and time. SetEmail trims and lowercases the email, so " Name "
 * and "name" are stored the same way.
 */
using System;
using UnityEngine;

[Serializable]
public class LastLoginMetaData
{
  public string Email { get; private set; }
  public DateTime Time = DateTime.MinValue;

  private static string StandarizeEmail(string email)
  {
    email = email.Trim();
    email = email.ToLower();
    return email;
  }

  public void SetEmail(string email)
  {
    Email = StandarizeEmail(email);
  }
}
