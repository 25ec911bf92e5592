/*
 * Implements IUserSettingsService without declaring any members of its own.
 */
using CYLATRO.Wawi.Contracts.Account;

namespace CYLATRO.Wawi.Account.UserSettings;

internal sealed class UserSettingsService : IUserSettingsService
{
}
