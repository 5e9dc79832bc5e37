/*
 * Provides FetchCloudSave, a parameterless entry point whose body runs no code.
 */
using UnityEngine;

public class SaveGameManager {
    public void FetchCloudSave() {
    }
}
