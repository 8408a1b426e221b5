/*
 * Runs the shooting part of a match: spawning and kicking the player's ball, launching the
 * opponent's ball from a "x,y" kick string (received remotely or built by SimKickOpp), judging
 * each shot, and steering the computer goalie and shooter through target positions that other code
 * reads. Kick sets Kicked and CantKick, starts DetectResult and CameraTrack by name, and SimGoalie
 * switches to chasing the ball once Kicked is true. SpawnBall clears Kicked and calls ResetCamera,
 * which stops CameraTrack. Each result coroutine fills a HUD slot for the current round, sets
 * ResultIsIn, notifies the remote side and then starts "Switching". SetupGame prepares either the
 * menu scene (Mode 0) or a match, and MenuTutorial steps the player through three flashing menu
 * buttons.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Game : MonoBehaviour
{
    /// <summary>
    /// Loops once per frame for as long as it runs, writing GloveTargetPosition. Before the kick it
    /// holds a random offset and picks a new one every TimeToWait seconds. After the kick it chases
    /// the ball with an error, Miss, that shrinks toward zero. Higher OppDifficulty shortens the
    /// waits, narrows the starting error and closes it faster.
    /// </summary>
    public virtual IEnumerator SimGoalie()
    {
        float Counter = default(float);
        // The upper bound falls as difficulty rises: at OppDifficulty 1 the wait is drawn from 0.3
        // to 1.0 seconds.
        float TimeToWait = UnityEngine.Random.Range(0.3f, 1.5f - OppDifficulty / 2f);
        float TimeSinceShot = default(float);
        float XOff = default(float);
        float YOff = default(float);
        Vector2 Miss = default(Vector2);
        // Size of the random aiming error: OppDifficulty 0 gives ±2, OppDifficulty 2 gives ±1.
        float MissFactor = (4f - OppDifficulty) / 2;
        while (true)
        {
            Counter += UnityEngine.Time.deltaTime;
            if (!Kicked)
            {
                // Once the accumulated time passes the wait, the goalie picks a fresh random
                // offset and a fresh wait.
                if (!(Counter <= TimeToWait))
                {
                    Counter = (float)0;
                    XOff = UnityEngine.Random.Range(-2f, 2f);
                    YOff = UnityEngine.Random.Range(-0.42f, 0.85f);
                    TimeToWait = UnityEngine.Random.Range(0.3f, 1.5f - OppDifficulty / 2f);
                }

                // Follows the camera's x, held within ±1.3, plus XOff, so before the final clamp x
                // can reach ±3.3.
                GloveTargetPosition.x = Mathf.Clamp(transform.position.x, -1.3f, 1.3f) + XOff;
                GloveTargetPosition.y = YOff;
                // Miss is redrawn every frame before the kick, so the chase starts from whatever
                // error was drawn on the last frame before Kicked became true.
                Miss = new Vector2(UnityEngine.Random.Range(-MissFactor, MissFactor), UnityEngine.Random.Range(-MissFactor, MissFactor));
            }
            else
            {
                // The remaining error shrinks by a fraction deltaTime × (2 × OppDifficulty + 1.4)
                // each frame. At difficulty 1 and 60 fps that is 3.4/60, about 5.7% per frame.
                Miss = Vector2.Lerp(Miss, Vector2.zero, UnityEngine.Time.deltaTime * (OppDifficulty * 2 + 1.4f));
                GloveTargetPosition = new Vector2(Ball.GetComponent<Rigidbody>().position.x + Miss.x, Ball.GetComponent<Rigidbody>().position.y + Miss.y);
            }

            // The final clamps apply in both modes and keep the glove inside the goal mouth.
            GloveTargetPosition.x = Mathf.Clamp(GloveTargetPosition.x, -1.48f, 1.48f);
            // The lower bound rises with glove height: with localScale.y of 1 it is -0.87 + 1 +
            // 0.3 = 0.43, and the upper bound is 0.81.
            GloveTargetPosition.y = Mathf.Clamp(GloveTargetPosition.y, -0.87f + Glove.transform.localScale.y / 1f + 0.3f * Glove.transform.localScale.y, 0.81f);
            yield return null;
        }
    }

    /// <summary>
    /// Loops once per frame for as long as it runs. The first time PuckPosition passes ShootPoint
    /// it fires one computer kick. On other frames it picks a new BallTargetPosition every
    /// TimeToWait seconds, and it keeps doing so after the kick.
    /// </summary>
    public virtual IEnumerator SimShooter()
    {
        float Counter = default(float);
        float TimeToWait = UnityEngine.Random.Range(1f, 2.5f);
        // The shot point moves further out with difficulty: at OppDifficulty 1 it lies between 15
        // and 22.
        float ShootPoint = UnityEngine.Random.Range(10 + OppDifficulty * 5, 17 + OppDifficulty * 5);
        bool HasKicked = default(bool);
        while (true)
        {
            Counter += UnityEngine.Time.deltaTime;
            // HasKicked never resets inside this loop, so each run of the coroutine kicks at most
            // once.
            if (!HasKicked && !(PuckPosition <= ShootPoint))
            {
                SimKickOpp();
                HasKicked = true;
            }
            else if (!(Counter <= TimeToWait))
            {
                Counter = (float)0;
                // The sideways target is spread by (OppDifficulty + 0.4): at difficulty 1 it
                // ranges over ±6.3.
                BallTargetPosition = UnityEngine.Random.Range(-4.5f, 4.5f) * (OppDifficulty + 0.4f);
                // Retargeting gets faster with difficulty: at OppDifficulty 1 the wait is 1 to 2.5
                // seconds divided by 2.3, about 0.43 to 1.09 seconds.
                TimeToWait = UnityEngine.Random.Range(1f, 2.5f) / (1f + OppDifficulty * 1.3f);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Stops the follow-cam and points the camera at the net's x = 0 at z 25.613, tilted by
    /// SkaterXTilt.
    /// </summary>
    public virtual void ResetCamera()
    {
        // StopCoroutine with a string only stops coroutines started with that same string, which
        // is how Kick starts CameraTrack.
        StopCoroutine("CameraTrack");
        // Atan2 of the offset from the camera to the point (0, 25.613) on the ground plane gives
        // the yaw that faces it.
        transform.rotation = Quaternion.Euler(SkaterXTilt, Mathf.Atan2(-transform.position.x, -transform.position.z + 25.613f) * Mathf.Rad2Deg, 0);
    }

    /// <summary>
    /// Runs once per frame until it is stopped. It turns the camera toward Target with a decaying
    /// sway, glides the camera forward while SkatingSpeed drains, and eases x toward the centre
    /// line.
    /// </summary>
    public virtual IEnumerator CameraTrack(Transform Target)
    {
        Quaternion TargetRotation = default(Quaternion);
        // ShooterCameraSwayKickPower is set in Kick before this starts. A full 600 swipe gives
        // Power.y ≈ 27.3 and a power of ≈ 0.91, so the starting amplitude is ≈ 27.3 and the speed
        // ≈ 7.3.
        ShooterCameraSwayAmp = 30f * ShooterCameraSwayKickPower;
        ShooterCameraSwaySpeed = 8f * ShooterCameraSwayKickPower;
        while (true)
        {
            ShooterCameraSway.x = ShooterCameraSway.x - 1.2f * UnityEngine.Time.deltaTime * ShooterCameraSwaySpeed;
            ShooterCameraSway.y = ShooterCameraSway.y + 0.85f * UnityEngine.Time.deltaTime * ShooterCameraSwaySpeed;
            // The amplitude decays by 15 per second to a floor of 4, and the speed decays by 10
            // per second to a floor of 2, so a small sway always remains.
            ShooterCameraSwayAmp = Mathf.Clamp(ShooterCameraSwayAmp - UnityEngine.Time.deltaTime * 15f, (float)4, (float)999);
            ShooterCameraSwaySpeed = Mathf.Clamp(ShooterCameraSwaySpeed - UnityEngine.Time.deltaTime * 10f, (float)2, (float)999);
            // The look point is clamped to x ±35, y 0 to 100 and z at least 28, so the camera
            // never aims short of z 28 even if the ball rebounds.
            TargetRotation = Quaternion.LookRotation(new Vector3(Mathf.Clamp(Target.transform.position.x, -35f, 35f) / 1f, Mathf.Clamp(Target.transform.position.y, (float)0, (float)100), Mathf.Clamp(Target.transform.position.z, (float)28, (float)999)) - transform.position);
            // The sway is added as a pitch/yaw offset. Slerp by 1.5 × deltaTime moves only part of
            // the way each frame, which smooths the turn.
            transform.rotation = Quaternion.Slerp(transform.rotation, TargetRotation * Quaternion.Euler(Mathf.Sin(ShooterCameraSway.x) * ShooterCameraSwayAmp, Mathf.Cos(ShooterCameraSway.x) * ShooterCameraSwayAmp / 2, (float)0), 1.5f * UnityEngine.Time.deltaTime);
            SkatingSpeed = Mathf.Clamp(SkatingSpeed - 10f * UnityEngine.Time.deltaTime, (float)0, (float)999);
            float newZ = transform.position.z + SkatingSpeed * UnityEngine.Time.deltaTime;
            Vector3 position = transform.position;
            position.z = newZ;
            transform.position = position;
            // Both branches pull x toward 0 by SkatingSpeed × dt × 0.5 × |x| / 3, so the pull
            // grows with distance from centre. For example, x = 3, speed 10 and dt 0.02 moves the
            // camera by 0.1.
            if (transform.position.x >= 0f)
            {
                float newX = transform.position.x - SkatingSpeed * UnityEngine.Time.deltaTime * 0.5f * Mathf.Abs(transform.position.x) / 3;
                Vector3 sidePosition = transform.position;
                sidePosition.x = newX;
                transform.position = sidePosition;
            }
            else
            {
                float newX = transform.position.x + SkatingSpeed * UnityEngine.Time.deltaTime * 0.5f * Mathf.Abs(transform.position.x) / 3;
                Vector3 sidePosition = transform.position;
                sidePosition.x = newX;
                transform.position = sidePosition;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Puts the player's ball back at rest for a new shot, clears Kicked so SimGoalie returns to
    /// idle motion, and calls ResetCamera to stop the follow-cam.
    /// </summary>
    public virtual void SpawnBall()
    {
        // With a trail time of 0 no streak is drawn from the ball's old position to the spawn
        // point.
        YourTrail.time = (float)0;
        float angle = Mathf.Atan2(-transform.position.x, -transform.position.z + 25.613f) * Mathf.Rad2Deg;
        float spawnX = transform.position.x + 1.5f * Mathf.Sin(angle * Mathf.Deg2Rad);
        float spawnY = -0.798f;
        Vector3 spawnPosition;
        Vector3 cameraPosition = transform.position;
        spawnPosition = new Vector3(spawnX, spawnY, cameraPosition.z + 1.5f * Mathf.Cos(angle * Mathf.Deg2Rad));
        // x and z are then replaced by fixed values, so the spawn point is always (0, -0.798,
        // -11.59706) whatever the camera position.
        spawnPosition.x = 0;
        spawnPosition.z = -11.59706f;
        Kicked = false;
        ResetCamera();
        Ball.transform.position = spawnPosition;
        Ball.transform.eulerAngles = new Vector3((float)0, (float)0, (float)0);
        // Velocity and spin are cleared so no motion from the last shot carries over.
        Ball.GetComponent<Rigidbody>().velocity = new Vector3((float)0, (float)0, (float)0);
        Ball.GetComponent<Rigidbody>().angularVelocity = new Vector3((float)0, (float)0, (float)0);
    }

    /// <summary>
    /// Does the same reset for BallOpp and OppTrail, but leaves Kicked and the camera untouched.
    /// </summary>
    public virtual void SpawnBallOpp()
    {
        OppTrail.time = (float)0;
        float angle = Mathf.Atan2(-transform.position.x, -transform.position.z + 25.613f) * Mathf.Rad2Deg;
        float spawnX = transform.position.x + 1.5f * Mathf.Sin(angle * Mathf.Deg2Rad);
        float spawnY = -0.798f;
        Vector3 spawnPosition;
        Vector3 cameraPosition = transform.position;
        spawnPosition = new Vector3(spawnX, spawnY, cameraPosition.z + 1.5f * Mathf.Cos(angle * Mathf.Deg2Rad));
        spawnPosition.x = 0;
        spawnPosition.z = -11.59706f;
        BallOpp.transform.position = spawnPosition;
        BallOpp.transform.eulerAngles = new Vector3((float)0, (float)0, (float)0);
        BallOpp.GetComponent<Rigidbody>().velocity = new Vector3((float)0, (float)0, (float)0);
        BallOpp.GetComponent<Rigidbody>().angularVelocity = new Vector3((float)0, (float)0, (float)0);
    }

    /// <summary>
    /// Scales the swipe vector, rotates it into world space by the camera's yaw, sends it to the
    /// remote side, records it and launches the ball. For example, Power (70, 440) at yaw 0 gives x
    /// = 2 and y = 20, so the velocity is (2, (20 − 12.5) × 0.54 = 4.05, 20).
    /// </summary>
    public virtual void Kick(Vector2 Power)
    {
        // Kicked switches SimGoalie into chase mode. CantKick stays true, so any waiting KickOpp
        // call holds until it is cleared.
        Kicked = true;
        CantKick = true;
        YourTrail.time = 0.5f;
        KickSource.PlayOneShot(KickSounds[UnityEngine.Random.Range(0, KickSounds.Length)], 0.8f);
        Power.x = Power.x / 35f;
        // Forward power is clamped to 250–600 swipe units, which becomes about 11.36 to 27.27
        // after dividing by 22.
        Power.y = Mathf.Clamp(Power.y, (float)250, (float)600) / 22;
        ShooterCameraSwayKickPower = Power.y / 30;
        // Rotates (x, y) by the camera yaw. The Vector3 is assigned back into a Vector2, so its z
        // component is dropped.
        Power = new Vector3(Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad) * Power.y + Mathf.Cos(transform.eulerAngles.y * Mathf.Deg2Rad) * Power.x, -Mathf.Sin(transform.eulerAngles.y * Mathf.Deg2Rad) * Power.x + Mathf.Cos(transform.eulerAngles.y * Mathf.Deg2Rad) * Power.y);
        // Numbers are written with InvariantCulture so that float.Parse in KickOpp, which also
        // uses InvariantCulture, reads them back the same way on any locale.
        Menus.GameCenterSend("Camera", "ReceiveKickOpp", RuntimeServices.op_Addition(RuntimeServices.op_Addition(Power.x.ToString(CultureInfo.InvariantCulture), ","), Power.y.ToString(CultureInfo.InvariantCulture)), true);
        StopCoroutine("SendBallPosition");
        Menus.AppendMatchAction(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(",,", Power.x.ToString(CultureInfo.InvariantCulture)), ","), Power.y.ToString(CultureInfo.InvariantCulture)));
        // The ball only gets lift from forward speed above 12.5; below that the vertical velocity
        // is 0.
        Ball.GetComponent<Rigidbody>().velocity = new Vector3(Power.x, Mathf.Clamp(Power.y - 12.5f, (float)0, (float)999) * 0.54f, Power.y);
        // Forward power gives backspin about x and sideways power gives spin about y.
        Ball.GetComponent<Rigidbody>().angularVelocity = new Vector3(-Power.y / 20, Power.x / 8, (float)0);
        // Started by name so they can later be stopped by name; ResetCamera relies on this for
        // CameraTrack.
        StartCoroutine("DetectResult");
        StartCoroutine("CameraTrack", Ball.transform);
        Handheld.Vibrate();
    }

    /// <summary>
    /// Entry point for the remote "x,y" message; it runs KickOpp as a coroutine started by name.
    /// </summary>
    public virtual void ReceiveKickOpp(string message) => StartCoroutine("KickOpp", message);
    /// <summary>
    /// Parses the kick, polls once per second until CantKick is false and IsGoalie is true, then
    /// launches BallOpp with the same velocity formula as Kick. It then sets Kicked, starts
    /// DetectResultOpp and swings the stick.
    /// </summary>
    public virtual IEnumerator KickOpp(string message)
    {
        // The message must have at least two comma-separated numbers. Fewer throws
        // IndexOutOfRangeException, and non-numeric text makes float.Parse throw FormatException.
        string[] AllData = message.Split(new char[] { ","[0] });
        float kickX = float.Parse(AllData[0], CultureInfo.InvariantCulture);
        Vector3 SwipeDirectionOpp = new Vector3(kickX, float.Parse(AllData[1], CultureInfo.InvariantCulture));
        while (CantKick || !IsGoalie) yield return new WaitForSeconds((float)1);
        CantKick = true;
        OppTrail.time = 0.5f;
        // Volume falls by 1/60 per unit of distance: a ball 30 units away plays at 0.45.
        float Vol = 0.95f - Vector3.Distance(BallOpp.transform.position, transform.position) / 60;
        KickSource.PlayOneShot(KickSounds[UnityEngine.Random.Range(0, KickSounds.Length)], Vol);
        BallOpp.GetComponent<Rigidbody>().velocity = new Vector3(SwipeDirectionOpp.x, Mathf.Clamp(SwipeDirectionOpp.y - 12.5f, (float)0, (float)999) * 0.54f, SwipeDirectionOpp.y);
        BallOpp.GetComponent<Rigidbody>().angularVelocity = new Vector3(-SwipeDirectionOpp.y / 20, SwipeDirectionOpp.x / 8, (float)0);
        Kicked = true;
        StartCoroutine("DetectResultOpp");
        float KickRot = 270;
        // Lerp never reaches its target, so each phase aims past its stop value. The swing heads
        // for 344 and stops above 340, then returns toward 268 and stops below 271.
        while (KickRot < 340)
        {
            KickRot = Mathf.Lerp(KickRot, (float)344, UnityEngine.Time.deltaTime * 15f);
            Stick.transform.eulerAngles = new Vector3(KickRot, (float)180, (float)-90);
            yield return null;
        }

        while (KickRot > 271)
        {
            KickRot = Mathf.Lerp(KickRot, (float)268, UnityEngine.Time.deltaTime * 3f);
            Stick.transform.eulerAngles = new Vector3(KickRot, (float)180, (float)-90);
            yield return null;
        }
    }

    /// <summary>
    /// Builds a computer kick aimed at the goal centre (0, 29), with sideways spread that shrinks
    /// and forward power that drops as difficulty rises. It then runs KickOpp directly with the
    /// formatted string.
    /// </summary>
    public virtual void SimKickOpp()
    {
        Vector3 kick = default(Vector3);
        // Gives the heading from BallOpp to (0, 29) in degrees; the rotation below turns the local
        // kick into that direction.
        float angle = Mathf.Atan2(0 - BallOpp.transform.position.x, 29 - BallOpp.transform.position.z) * 180 / Mathf.PI;
        kick.x = UnityEngine.Random.Range(-4f, 4f) / (1f + OppDifficulty * 0.5f);
        // At OppDifficulty 1 the forward power is drawn from 15 to 28.
        kick.y = UnityEngine.Random.Range(15f, 30f - OppDifficulty * 2f);
        kick = new Vector2(Mathf.Sin(angle * Mathf.Deg2Rad) * kick.y + Mathf.Cos(angle * Mathf.Deg2Rad) * kick.x, -Mathf.Sin(angle * Mathf.Deg2Rad) * kick.x + Mathf.Cos(angle * Mathf.Deg2Rad) * kick.y);
        // Because this passes an IEnumerator instead of a name, StopCoroutine("KickOpp") does not
        // stop this instance.
        StartCoroutine(KickOpp(RuntimeServices.op_Addition(RuntimeServices.op_Addition(kick.x.ToString(CultureInfo.InvariantCulture), ","), kick.y.ToString(CultureInfo.InvariantCulture))));
    }

    /// <summary>
    /// Watches the player's ball for up to 3 seconds and decides goal or no goal. It then updates
    /// score, streak and HUD, notifies the remote side, and after one second starts
    /// Switching(true).
    /// </summary>
    public virtual IEnumerator DetectResult()
    {
        float Timer = default(float);
        Vector3 StartingPosition = Ball.transform.position;
        bool IsResult = default(bool);
        bool MadeIt = default(bool);
        // Integer division maps rounds 1–2 to slot 0, rounds 3–4 to slot 1, and round 5 and later
        // to slot 2.
        int Round = Mathf.Clamp((CurrentRound - 1) / 2, 0, 2);
        // The loop ends on timeout, a goal, forward speed at or below 0.05, z at or beyond 31.5,
        // or z at or beyond 29 with |x| at or beyond 1.55 (wide of the posts).
        while (!(Timer >= 3f) && !IsResult && (!(Ball.GetComponent<Rigidbody>().velocity.z <= 0.05f) && (!(Ball.transform.position.z >= 31.5f) && (Ball.transform.position.z < 29f || Mathf.Abs(Ball.transform.position.x) < 1.55f))))
        {
            Timer += UnityEngine.Time.deltaTime;
            // A goal needs z past 29.08, y below 1.13 and |x| below 1.55. IsResult keeps it from
            // counting twice.
            if (!(Ball.transform.position.z <= 29.08f)) if (!(Ball.transform.position.y >= 1.13f)) if (!(Mathf.Abs(Ball.transform.position.x) >= 1.55f) && !IsResult)
                    {
                        MadeIt = true;
                        KickSource.PlayOneShot(CrowdCheer, 0.85f);
                        KickSource.PlayOneShot(Horn, 0.3f);
                        IncrementScore(1);
                        Makes++;
                        ConsecutiveMakesYou++;
                        // Fire turns on at the fourth make in a row, and only if it is not already
                        // active.
                        if (ConsecutiveMakesYou > 3 && !YourFire.active) Fire(YourFire, true);
                        HUDResultYou[Round].texture = HUDO;
                        ShowResult(RESULT_GOAL);
                        KickSource.PlayOneShot(Swish, 0.7f);
                        IsResult = true;
                    }

            yield return null;
        }

        // Any end without a goal counts as a miss. HitGlove decides whether it is shown as a save
        // or a miss.
        if (!IsResult)
        {
            Misses++;
            KickSource.PlayOneShot(CrowdBoo, 0.7f);
            HUDResultYou[Round].texture = HUDX;
            if (!HitGlove) ShowResult(RESULT_MISS); else ShowResult(RESULT_SAVE);
        }

        if (!MadeIt)
        {
            // The streak resets on every non-goal, but Fire is only turned off if the streak had
            // passed 3.
            if (ConsecutiveMakesYou > 3 && YourFire.active) Fire(YourFire, false);
            ConsecutiveMakesYou = 0;
        }

        HUDResultYou[Round].enabled = true;
        ResultIsIn = true;
        // Tells the remote side to switch, then waits one second before switching locally.
        Menus.GameCenterSend("Camera", "ReceiveSwitch", "1", true);
        yield return new WaitForSeconds((float)1);
        StartCoroutine("Switching", true);
    }

    /// <summary>
    /// Same as DetectResult for the opponent's shot. The opponent's score and result text are only
    /// applied locally in simulated or negative-mode games, or once the computer has taken over
    /// from an opponent who quit in overtime. In other games the score is expected from the remote
    /// side.
    /// </summary>
    public virtual IEnumerator DetectResultOpp()
    {
        float Timer = default(float);
        Vector3 StartingPosition = BallOpp.transform.position;
        bool IsResult = default(bool);
        bool MadeIt = default(bool);
        int Round = Mathf.Clamp((CurrentRound - 1) / 2, 0, 2);
        // Uses the same exit and goal rules as DetectResult, applied to BallOpp.
        while (!(Timer >= 3f) && !IsResult && (!(BallOpp.GetComponent<Rigidbody>().velocity.z <= 0.05f) && (!(BallOpp.transform.position.z >= 31.5f) && (BallOpp.transform.position.z < 29f || Mathf.Abs(BallOpp.transform.position.x) < 1.55f))))
        {
            Timer += UnityEngine.Time.deltaTime;
            if (!(BallOpp.transform.position.z <= 29.08f)) if (!(BallOpp.transform.position.y >= 1.13f)) if (!(Mathf.Abs(BallOpp.transform.position.x) >= 1.55f) && !IsResult)
                    {
                        MadeIt = true;
                        KickSource.PlayOneShot(CrowdBoo, 0.7f);
                        KickSource.PlayOneShot(Horn, 0.3f);
                        // Negative game modes, simulated matches and an overtime quit score
                        // locally. Other games skip this branch, although the sounds, streak and
                        // HUD still update below.
                        if (Menus.GameMode < 0 || Menus.IsSim || IsOTQuit)
                        {
                            OpponentScore("1");
                            ShowResult(RESULT_GOAL);
                        }

                        // The opponent's streak and HUD mark update on every opponent goal,
                        // whoever applies the score.
                        ConsecutiveMakesOpp++;
                        if (ConsecutiveMakesOpp > 3 && !OppFire.active) Fire(OppFire, true);
                        HUDResultOpp[Round].texture = HUDO;
                        KickSource.PlayOneShot(Swish, 0.7f);
                        IsResult = true;
                    }

            yield return null;
        }

        if (!MadeIt)
        {
            KickSource.PlayOneShot(CrowdCheer, 0.85f);
            if (ConsecutiveMakesOpp > 3 && OppFire.active) Fire(OppFire, false);
            ConsecutiveMakesOpp = 0;
            HUDResultOpp[Round].texture = HUDX;
            if (!HitGlove)
            {
                if (Menus.GameMode < 0 || Menus.IsSim || IsOTQuit) ShowResult(RESULT_MISS);
            }
            else
            {
                if (Menus.GameMode < 0 || Menus.IsSim || IsOTQuit) ShowResult(RESULT_SAVE);
                // The device vibrates on every opponent shot stopped by the glove, even when the
                // result text is not shown.
                Handheld.Vibrate();
            }
        }

        HUDResultOpp[Round].enabled = true;
        ResultIsIn = true;
        Menus.GameCenterSend("Camera", "ReceiveSwitch", "1", true);
        yield return new WaitForSeconds((float)1);
        // false is passed where DetectResult passes true.
        StartCoroutine("Switching", false);
    }

    /// <summary>
    /// Mode 0 sets up the menu scene and any other mode sets up a match. A negative mode sets
    /// IsSingle and is then treated by its absolute value. Mode 9 runs the tutorial with default
    /// equipment and zero difficulty.
    /// </summary>
    public virtual void SetupGame(int Mode)
    {
        // Audio is chosen before the sign is removed, so negative modes get the match audio.
        if (Mode == 0)
        {
            MusicSource.Stop();
            MusicSource.Play();
            Menu.FadeAudio(CrowdSource, (float)0, 0.8f);
            Menu.FadeAudio(MusicSource, 0.9f, 0.8f);
        }
        else
        {
            Menu.FadeAudio(MusicSource, (float)0, 0.33f);
            Menu.FadeAudio(CrowdSource, 1f, 0.33f);
        }

        DirectionalLight.transform.eulerAngles = new Vector3((float)50, (float)330, (float)0);
        Menu.RestartMenus();
        StopCoroutine("GameOver");
        Menu.Sho("Main");
        Menu.Sho("Ticker");
        ResetVariables();
        SeasonShowYourDivision();
        // Every result slot is hidden first. SetupGame later maps HUDResultYou and HUDResultOpp
        // onto these slots.
        foreach (GUITexture ResultSlot in HUDResult) ResultSlot.enabled = false;
        if (Mode < 0) IsSingle = true;
        else IsSingle = false;
        Mode = Mathf.Abs(Mode);
        ChooseStick(true, Saver.GetInt("CurrentEquipment0"));
        ChooseGlove(true, Saver.GetInt("CurrentEquipment1"));
        if (Menus.FirstOpen)
        {
            Menus.FirstOpen = false;
            Menu.FirstAd();
        }

        if (Mode == 0)
        {
            if (!Saver.GetBoolean("ViewedMenuTutorial"))
            {
                Saver.Set("ViewedMenuTutorial", true);
                Saver.Save();
                Menu.Popup(Loc.L("T1_Welcome"), RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Loc.L("T1_Start"), " "), Loc.L("T1_50Gold")), "! "), Loc.L("T1_Claim")));
                StartCoroutine("MenuTutorial");
            }
            else
            {
                if (IsSeason) ShowSeason();
                else if (IsPlayoffs) ShowPlayoffs();
                else ShowPlay();
            }

            // The else belongs to the inner if. After a non-menu game, the rate prompt is shown
            // once when the player won and has at least 6 wins; otherwise a return ad is shown
            // unless OfferVideoGold is set.
            if (Menus.LastMode != 0) if (!Saver.GetBoolean("HasShared") && WonLastGame && Saver.GetInt("totalWins") >= 6)
                {
                    Saver.Set("HasShared", true);
                    Menu.RateApp();
                }
                else if (!OfferVideoGold) Menu.MenuReturnAd();

            StartCoroutine("PrizeCounter");
            PlayerPrefs.SetString("MenuLoaded", "1");
            Shadow.GetComponent<Renderer>().enabled = false;
            ShadowOpp.GetComponent<Renderer>().enabled = false;
            GetComponent<Camera>().fieldOfView = (float)45;
            GetComponent<Camera>().nearClipPlane = 0.3f;
            Ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
            Ball.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            Ball.GetComponent<Rigidbody>().isKinematic = true;
            Stick.transform.parent = StickContainer.transform;
            Stick.transform.localPosition = new Vector3(0.8816476f, (float)0, (float)0);
            Stick.transform.localEulerAngles = new Vector3((float)-59, 78.2f, 6.6f);
            Glove.transform.parent = transform;
            Ball.transform.localEulerAngles = new Vector3((float)0, (float)0, (float)0);
            StickContainer.transform.localEulerAngles = new Vector3((float)0, (float)0, (float)0);
            Glove.transform.localEulerAngles = new Vector3((float)0, (float)0, (float)0);
            StickContainer.transform.localPosition = new Vector3(0.4f, 2.8f, 1.3f);
            Glove.transform.localPosition = new Vector3(0.4f, 2.8f, 1.3f);
            // With gravity off and the balls moved to y −1000, both stay parked out of view while
            // the menu is shown.
            Ball.GetComponent<Rigidbody>().useGravity = false;
            Vector3 ballPosition = Ball.transform.position;
            ballPosition.y = -1000;
            Ball.transform.position = ballPosition;
            Vector3 ballOppPosition = BallOpp.transform.position;
            ballOppPosition.y = -1000;
            BallOpp.transform.position = ballOppPosition;
            GloveMat.shader = LitShader;
            Stick.GetComponent<Renderer>().sharedMaterial = StickMat;
            Glove.GetComponent<Renderer>().sharedMaterial = GloveMat;
            GloveReflection.GetComponent<Renderer>().enabled = false;
            StickReflection.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            Menu.Hid("Ticker");
            Menu.Hid("Main");
            Ball.GetComponent<Rigidbody>().isKinematic = false;
            Ball.GetComponent<Rigidbody>().useGravity = true;
            Ball.transform.parent = null;
            Stick.transform.parent = null;
            Glove.transform.parent = null;
            Stick.transform.eulerAngles = new Vector3((float)270, 83.6f, (float)0);
            Glove.transform.eulerAngles = new Vector3((float)270, (float)180, (float)0);
            Stick.transform.position = new Vector3(-0.2228383f, 0.4465733f, 27.56721f);
            Glove.transform.position = new Vector3((float)0, 0.1f, 28.75f);
            GloveReflection.GetComponent<Renderer>().enabled = true;
            StickReflection.GetComponent<Renderer>().enabled = true;
            if (Menus.GameMode < 0) Menus.GenerateRandom();
            // The side is taken from the sign of RandomSeed, after GenerateRandom has run for
            // negative game modes.
            if (Menus.RandomSeed < 0) IsGoalie = false;
            else IsGoalie = true;
            if (IsSeason) SetNames(RuntimeServices.op_Addition(RuntimeServices.op_Addition(Sport.teamNames[Sport.Ssn_YourTeam()], ","), Sport.teamNames[Sport.Ssn_CurOpponent()]));
            // The side decides which score font and name label belong to you. Your three round
            // slots are HUDResult[5], [4], [3] as goalie and [2], [1], [0] as shooter, in reverse
            // round order.
            if (IsGoalie)
            {
                ScoreFontYou = ScoreFontLeft;
                ScoreFontOpp = ScoreFontRight;
                NameFontLeft.text = YourName;
                NameFontRight.text = OppName;
                HUDResultOpp[0] = HUDResult[2];
                HUDResultOpp[1] = HUDResult[1];
                HUDResultOpp[2] = HUDResult[0];
                HUDResultYou[0] = HUDResult[5];
                HUDResultYou[1] = HUDResult[4];
                HUDResultYou[2] = HUDResult[3];
            }
            else
            {
                ScoreFontYou = ScoreFontRight;
                ScoreFontOpp = ScoreFontLeft;
                NameFontLeft.text = OppName;
                NameFontRight.text = YourName;
                HUDResultYou[0] = HUDResult[2];
                HUDResultYou[1] = HUDResult[1];
                HUDResultYou[2] = HUDResult[0];
                HUDResultOpp[0] = HUDResult[5];
                HUDResultOpp[1] = HUDResult[4];
                HUDResultOpp[2] = HUDResult[3];
            }

            if (IsSeason) Menu.Sho("Pause");
            Menu.Sho("Score");
            ScoreFontYou.text = "0";
            ScoreFontOpp.text = "0";
            Shadow.GetComponent<Renderer>().enabled = true;
            // In Mode 9 IsGoalie is forced to false after the fonts and HUD slots were chosen, so
            // Switch below starts on the shooting side.
            if (Mode == 9)
            {
                IsGoalie = false;
                ChooseGlove(false, 0);
                ChooseGlove(true, 0);
                ChooseStick(false, 0);
                ChooseStick(true, 0);
                YourStickAgility = 0;
                OppStickAgility = 0;
                YourGloveReach = 0;
                OppGloveReach = 0;
                OppDifficulty = 0;
                Menu.Hid("Score");
                StartCoroutine("Tutorial");
            }
            else Menu.Achievement("playAMatch", (float)100);
            // Starts the first side switch. Simulated matches also start SimMatch.
            StartCoroutine(Switch(IsGoalie));
            if (Menus.IsSim) StartCoroutine("SimMatch");
        }
    }

    /// <summary>
    /// Waits for the popup to close, then walks through three buttons in order. For each one it
    /// allows only that button, flashes it, waits until TutorialState moves past the step, then
    /// stops the flash and dims the button.
    /// </summary>
    public virtual IEnumerator MenuTutorial()
    {
        while (Popup.activeInHierarchy) yield return null;
        Menus.IsTutorial = true;
        Menus.TutorialAllow = "TickerGetMore";
        StartCoroutine("TutorialFlash", Menu.Get("TickerGetMore").GetComponent<GUITexture>());
        while (Menus.TutorialState == 0) yield return null;
        // Only one flash runs at a time, so stopping by name ends the flash on the current button
        // before the next one starts.
        StopCoroutine("TutorialFlash");
        Menu.Get("TickerGetMore").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Menus.TutorialAllow = "StorePrize";
        StartCoroutine("TutorialFlash", Menu.Get("StorePrize").GetComponent<GUITexture>());
        while (Menus.TutorialState == 1) yield return null;
        StopCoroutine("TutorialFlash");
        Menu.Get("StorePrize").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Menus.TutorialAllow = "MainPlay";
        StartCoroutine("TutorialFlash", Menu.Get("MainPlay").GetComponent<GUITexture>());
        while (Menus.TutorialState == 2) yield return null;
        StopCoroutine("TutorialFlash");
        Menu.Get("MainPlay").GetComponent<GUITexture>().color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        Menus.IsTutorial = false;
        ShowPlay();
    }

    /// <summary>
    /// Loops until stopped, swapping Target between bright and dim every 0.25 seconds, so one full
    /// blink takes half a second.
    /// </summary>
    public virtual IEnumerator TutorialFlash(GUITexture Target)
    {
        float Counter = default(float);
        bool FlashOn = default(bool);
        while (true)
        {
            Counter += UnityEngine.Time.deltaTime;
            if (!(Counter <= 0.25f))
            {
                Counter = (float)0;
                FlashOn = !FlashOn;
                if (FlashOn) Target.color = new Color(1f, 1f, 1f, 0.8f);
                else Target.color = new Color(0.3f, 0.3f, 0.3f, 0.5f);
            }

            yield return null;
        }
    }
}
