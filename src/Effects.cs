/*
 * Builds shared UI pieces and configures particle emitters for visual effects, all through static
 * helpers that keep no state of their own. The header and button factories return new nodes styled
 * with colors from Defines, and the three ScaleToFitWidth overloads shrink a node uniformly until
 * its width fits a limit. Each InitEmitter preset overwrites a caller-supplied ParticleEmitter
 * with a fixed look and places it at pos. It then derives an emission rate from the particle count
 * and zeroes the run counters so the same emitter can be started again. The size argument means
 * something different per preset: launch speed, particle size or spawn spread.
 */
using System.Linq;
using UnityEngine;

public class Effects {
	
	public Effects() {
	}

    /// <summary>
    /// Returns a label in the given font, "Font_Big" by default, centered vertically on its
    /// position through anchorY 0.5 and tinted with the header color.
    /// </summary>
    public static FLabel CreateHeader(string text, string font = "Font_Big") {
        return new FLabel(font, text) {
            anchorY = 0.5f,
            color = Defines.HEADER_TEXT_COLOR
        };
    }

    /// <summary>
    /// With no badge name the button gets a plain label; otherwise it gets a label plus a badge
    /// sprite. Both use the button text color and the fixed padding of 10 passed to FButtonScale.
    /// </summary>
    public static FButtonScale CreateBigButton(string element, string text, string badgeElementName = null) {
        var innerPaddingWhenScaled = 10f;
        var button = new FButtonScale(element, innerPaddingWhenScaled);
        if (badgeElementName == null) {
            button.AddLabel("Font", text, Defines.BUTTON_TEXT_COLOR);
        } else {
            button.AddLabelAndBadge("Font", text, badgeElementName, Defines.BUTTON_TEXT_COLOR);
        }

        return button;
    }

    /// <summary>
    /// Only ever shrinks: a label 300 wide with maxWidth 240 gets scale 240 / 300 = 0.8, while a
    /// label already within the limit keeps whatever scale it had.
    /// </summary>
    public static void ScaleToFitWidth(FLabel label, float maxWidth) {
        if (label.textRect.width > maxWidth) {
            label.scale = maxWidth / label.textRect.width;
        }
    }

    /// <summary>
    /// Same rule for a sprite, measured by its width property.
    /// </summary>
    public static void ScaleToFitWidth(FSprite sprite, float maxWidth) {
        if (sprite.width > maxWidth) {
            sprite.scale = maxWidth / sprite.width;
        }
    }

    /// <summary>
    /// Same rule for a spacer, so a layout can fit all three node kinds the same way.
    /// </summary>
    public static void ScaleToFitWidth(FSpacer spacer, float maxWidth) {
        if (spacer.width > maxWidth) {
            spacer.scale = maxWidth / spacer.width;
        }
    }

    //--END scaling

    //--START emitter presets

    public static void InitEmitter_Medal_Star_Blast(ParticleEmitter e, Vector2 pos, float size) {
        // Sets up a single burst of 20 particles from pos in all directions at speed size,
        // shrinking and fading out; a null emitter is ignored.
        if (e == null) return;

        //Emitter settings
        {
            e.emitterType = ParticleTypes.Linear;
            e.particleLifespan = 0.700f;
            e.particleLifespanVariance = 0.300f;
            e.duration = 0.01f;
            e.maxParticles = 20;
            // An angle of 360 with variance 360 spreads launch directions all the way around the
            // source.
            e.angle = 360;
            e.angleVariance = 360;
            e.gravity.x = 0;
            e.gravity.y = 0;

            //SpawnEmitterType
            {
                e.spawnType = EmitterSpawnTypes.Point;
                e.sourcePosition.x = pos.x;
                e.sourcePosition.y = pos.y;
                // Variance of size * 0 is zero, so every particle starts exactly at pos.
                e.sourcePositionVariance.x = size * 0;
                e.sourcePositionVariance.y = size * 0;
            }

            //Move emitter (vector linear)
            {
                e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
                // Speed equals size, and with zero variance every particle travels at the same
                // speed, so the burst forms an even ring.
                e.speed = size;
                e.speedVariance = size * 0f;
            }

            //Particle size emitter
            {
                e.startParticleSize = 0.400f;
                e.startParticleSizeVariance = 0.200f;
                // Particles shrink to nothing by the end of their life, following the InCirc
                // curve.
                e.finishParticleSize = 0.000f;
                e.finishParticleSizeVariance = 0;
                e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Particle colors emitters 
            {
                e.startColor.a = 1;
                e.startColor.b = 1;
                e.startColor.g = 1;
                e.startColor.r = 1;
                e.startColorVariance.a = 0;
                e.startColorVariance.b = 0;
                e.startColorVariance.g = 0;
                e.startColorVariance.r = 0;
                // Finish alpha 0 fades each particle out while its color moves from white toward r
                // 1, g 1, b 0.5.
                e.finishColor.a = 0;
                e.finishColor.b = 0.5f;
                e.finishColor.g = 1;
                e.finishColor.r = 1;
                e.finishColorVariance.a = 0;
                e.finishColorVariance.b = 0;
                e.finishColorVariance.g = 0;
                e.finishColorVariance.r = 0;
                e.fadeParticlesIn = true;
                e.colorEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Basic emitters
            {
                e.maxRadius = 0f;
                e.maxRadiusVariance = 0f;
                e.minRadius = 0f;
                e.rotatePerSecond = 0f;
                e.rotatePerSecondVariance = 0f;
                e.rotationEnd = 90;
                e.rotationEndVariance = 90;
                e.rotationStart = 90;
                e.rotationStartVariance = 90;
                e.rotationEaseMethod = EaseMethods.easeMethodLinear;
            }

            //Move emitter (gravitation)
            {
                e.radialAccelVariance = 0f;
                // Four of the five presets share this radial acceleration of -150; only the halo
                // sets it to 0.
                e.radialAcceleration = -150;
                e.tangentialAccelVariance = 0f;
                e.tangentialAcceleration = 0;
            }

            // Worked numbers: 20 / 0.7 ≈ 28.6 per second against 20 / 0.01 = 2000 per second; Max
            // picks 2000, so all 20 particles are due within the 0.01 s duration.
            var rateByLifespan = (e.maxParticles / e.particleLifespan);
            var rateByDuration = (e.maxParticles / e.duration);
            e.emissionRate = Mathf.Max(rateByLifespan, rateByDuration);
            // Zeroing the emit counter, clock and particle count lets a reused emitter start its
            // run from the beginning.
            e.emitCounter = 0;
            e.elapsedTime = 0;
            e.particleCount = 0;
        }
    }

    public static void InitEmitter_Chip_Particle_Blast(ParticleEmitter e, Vector2 pos, float size, Color c) {
        // Same burst shape as the star blast, but with only four particles tinted with c, larger
        // start sizes and uneven speeds.
        if (e == null) return;

        //Emitter settings
        {
            e.emitterType = ParticleTypes.Linear;
            e.particleLifespan = 0.700f;
            e.particleLifespanVariance = 0.300f;
            e.duration = 0.01f;
            e.maxParticles = 4;
            e.angle = 360;
            e.angleVariance = 360;
            e.gravity.x = 0;
            e.gravity.y = 0;

            //SpawnEmitterType
            {
                e.spawnType = EmitterSpawnTypes.Point;
                e.sourcePosition.x = pos.x;
                e.sourcePosition.y = pos.y;
                e.sourcePositionVariance.x = size * 0;
                e.sourcePositionVariance.y = size * 0;
            }

            //Move emitter (vector linear)
            {
                e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
                e.speed = size;
                // The speed variance is 70% of size, for example 70 when size is 100, so the
                // particles scatter to different distances.
                e.speedVariance = size * 0.7f;
            }

            //Particle size emitter
            {
                e.startParticleSize = 1.000f;
                e.startParticleSizeVariance = 0.500f;
                e.finishParticleSize = 0.000f;
                e.finishParticleSizeVariance = 0;
                e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Particle colors emitters 
            {
                // Start color copies c exactly; the finish color keeps c's RGB with alpha 0, so
                // each particle fades without changing hue.
                e.startColor.a = c.a;
                e.startColor.b = c.b;
                e.startColor.g = c.g;
                e.startColor.r = c.r;
                e.startColorVariance.a = 0;
                e.startColorVariance.b = 0;
                e.startColorVariance.g = 0;
                e.startColorVariance.r = 0;
                e.finishColor.a = 0;
                e.finishColor.b = c.b;
                e.finishColor.g = c.g;
                e.finishColor.r = c.r;
                e.finishColorVariance.a = 0;
                e.finishColorVariance.b = 0;
                e.finishColorVariance.g = 0;
                e.finishColorVariance.r = 0;
                e.fadeParticlesIn = true;
                e.colorEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Basic emitters
            {
                e.maxRadius = 0f;
                e.maxRadiusVariance = 0f;
                e.minRadius = 0f;
                e.rotatePerSecond = 0f;
                e.rotatePerSecondVariance = 0f;
                e.rotationEnd = 90;
                e.rotationEndVariance = 90;
                e.rotationStart = 90;
                e.rotationStartVariance = 90;
                e.rotationEaseMethod = EaseMethods.easeMethodLinear;
            }

            //Move emitter (gravitation)
            {
                e.radialAccelVariance = 0f;
                e.radialAcceleration = -150;
                e.tangentialAccelVariance = 0f;
                e.tangentialAcceleration = 0;
            }

            // 4 / 0.7 ≈ 5.7 per second against 4 / 0.01 = 400 per second; 400 wins, so the four
            // particles come out at once.
            var rateByLifespan = (e.maxParticles / e.particleLifespan);
            var rateByDuration = (e.maxParticles / e.duration);
            e.emissionRate = Mathf.Max(rateByLifespan, rateByDuration);
            e.emitCounter = 0;
            e.elapsedTime = 0;
            e.particleCount = 0;
        }
    }

    public static void InitEmitter_Medal_Halo_Blast(ParticleEmitter e, Vector2 pos, float size) {
        // Sets up three particles that stay at pos at a fixed size, spinning fast and fading out
        // over 0.75 s.
        if (e == null) return;

        //Emitter settings
        {
            e.emitterType = ParticleTypes.Linear;
            e.particleLifespan = 0.750f;
            e.particleLifespanVariance = 0;
            e.duration = 0.01f;
            e.maxParticles = 3;
            // The angle and speed are both zero, so the particles never leave pos.
            e.angle = 0;
            e.angleVariance = 0;
            e.gravity.x = 0;
            e.gravity.y = 0;

            //SpawnEmitterType
            {
                e.spawnType = EmitterSpawnTypes.Point;
                e.sourcePosition.x = pos.x;
                e.sourcePosition.y = pos.y;
                e.sourcePositionVariance.x = 0;
                e.sourcePositionVariance.y = 0;
            }

            //Move emitter (vector linear)
            {
                e.moveEaseMethod = EaseMethods.easeMethodFixed;
                e.speed = 0;
                e.speedVariance = 0;
            }

            //Particle size emitter
            {
                // Here size is the particle size. Start and finish are equal, so the halo neither
                // grows nor shrinks.
                e.startParticleSize = size;
                e.startParticleSizeVariance = 0;
                e.finishParticleSize = size;
                e.finishParticleSizeVariance = 0;
                e.particleSizeEaseMethod = EaseMethods.easeMethodLinear;
            }

            //Particle colors emitters 
            {
                e.startColor.a = 1;
                e.startColor.b = 1;
                e.startColor.g = 1;
                e.startColor.r = 1;
                e.startColorVariance.a = 0;
                e.startColorVariance.b = 0;
                e.startColorVariance.g = 0;
                e.startColorVariance.r = 0;
                // Fades linearly from opaque white to transparent yellow (r 1, g 1, b 0).
                e.finishColor.a = 0;
                e.finishColor.b = 0;
                e.finishColor.g = 1;
                e.finishColor.r = 1;
                e.finishColorVariance.a = 0;
                e.finishColorVariance.b = 0;
                e.finishColorVariance.g = 0;
                e.finishColorVariance.r = 0;
                e.fadeParticlesIn = true;
                e.colorEaseMethod = EaseMethods.easeMethodLinear;
            }

            //Basic emitters
            {
                e.maxRadius = 0f;
                e.maxRadiusVariance = 0f;
                e.minRadius = 0f;
                // Each particle spins at 5000 degrees per second plus or minus up to 2500, under
                // the PerSecond rotation type, so the three particles turn at different rates.
                e.rotatePerSecond = 5000;
                e.rotatePerSecondVariance = 2500;
                e.rotationEnd = 360;
                e.rotationEndVariance = 360;
                e.rotationStart = 360;
                e.rotationStartVariance = 360;
                e.rotationEaseMethod = EaseMethods.easeMethodFixed;
                e.rotationType = RotationTypes.PerSecond;
            }

            //Move emitter (gravitation)
            {
                e.radialAccelVariance = 0f;
                e.radialAcceleration = 0;
                e.tangentialAccelVariance = 0f;
                e.tangentialAcceleration = 0;
            }

            // 3 / 0.75 = 4 per second against 3 / 0.01 = 300 per second; 300 wins.
            var rateByLifespan = (e.maxParticles / e.particleLifespan);
            var rateByDuration = (e.maxParticles / e.duration);
            e.emissionRate = Mathf.Max(rateByLifespan, rateByDuration);
            e.emitCounter = 0;
            e.elapsedTime = 0;
            e.particleCount = 0;
        }
    }

    public static void InitEmitter_Line_Star_Blast(ParticleEmitter e, Vector2 pos, float size) {
        // Sets up a Gravity-type shower spread across the screen width, colored through HSL
        // instead of fixed RGB.
        if (e == null) return;

        //Emitter settings
        {
            e.emitterType = ParticleTypes.Gravity;
            e.particleLifespan = 1.250f;
            e.particleLifespanVariance = 0.250f;
            e.duration = 0.05f;
            // The particle count follows the quality setting: 75 on High, 25 otherwise.
            e.maxParticles = HiLow.Settings.instance.qualityLevel == QualityLevel.High ? 75 : 25;
            e.angle = 90;
            e.angleVariance = 90;
            e.gravity.x = 0;
            // Gravity of -500 on y pulls every particle toward negative y as it flies.
            e.gravity.y = -500;

            //SpawnEmitterType
            {
                e.spawnType = EmitterSpawnTypes.Point;
                e.sourcePosition.x = pos.x;
                e.sourcePosition.y = pos.y;
                // Horizontal spawn variance is the full screen width and vertical variance is 0,
                // so particles start along a horizontal line through pos.
                e.sourcePositionVariance.x = Futile.screen.width;
                e.sourcePositionVariance.y = 0;
            }

            //Move emitter (vector linear)
            {
                e.moveEaseMethod = EaseMethods.easeMethodOutQuint;
                // Fixed speed of 200 with variance 100; unlike the burst presets, this one does
                // not read size for speed.
                e.speed = 200;
                e.speedVariance = 100;
            }

            //Particle size emitter
            {
                e.startParticleSize = 2.000f;
                e.startParticleSizeVariance = 0.100f;
                e.finishParticleSize = 0.000f;
                e.finishParticleSizeVariance = 0;
                e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Particle colors emitters 
            {
                e.fadeParticlesIn = true;
                e.colorEaseMethod = EaseMethods.easeMethodLinear;
                // HSL mode colors particles from the hsl, saturation and lumination fields. This
                // preset does not assign startColor or finishColor, so those keep whatever values
                // the emitter already had.
                e.colorTypes = ColorTypes.HSL;
                e.hslProgress = 0;
                e.hslProgressVariance = 1;
                e.hslSpeed = 0.5f;
                e.hslSpeedVariance = 0.5f;
                e.saturation = 0.8f;
                e.saturationVariance = 0;
                e.lumination = 0.7f;
                e.luminationVariance = 0;
            }

            //Basic emitters
            {
                e.maxRadius = 0f;
                e.maxRadiusVariance = 0f;
                e.minRadius = 0f;
                e.rotatePerSecond = 0f;
                e.rotatePerSecondVariance = 0f;
                e.rotationEnd = 90;
                e.rotationEndVariance = 90;
                e.rotationStart = 90;
                e.rotationStartVariance = 90;
                e.rotationEaseMethod = EaseMethods.easeMethodLinear;
            }

            //Move emitter (gravitation)
            {
                e.radialAccelVariance = 0f;
                e.radialAcceleration = -150;
                e.tangentialAccelVariance = 0f;
                e.tangentialAcceleration = 0;
            }

            // 75 / 1.25 = 60 per second against 75 / 0.05 = 1500 per second; 1500 wins (on lower
            // quality, 25 gives 20 against 500).
            var rateByLifespan = (e.maxParticles / e.particleLifespan);
            var rateByDuration = (e.maxParticles / e.duration);
            e.emissionRate = Mathf.Max(rateByLifespan, rateByDuration);
            e.emitCounter = 0;
            e.elapsedTime = 0;
            e.particleCount = 0;
        }
    }

    public static void InitEmitter_Medal_Sparkle(ParticleEmitter e, Vector2 pos, float size, int maxNrOfParticles) {
        // Sets up sparkles around pos that appear within a spread tied to size, stay still, spin,
        // and shrink and fade; the caller chooses the particle cap.
        if (e == null) return;

        //Emitter settings
        {
            e.emitterType = ParticleTypes.Linear;
            e.particleLifespan = 0.600f;
            e.particleLifespanVariance = 0.200f;
            // Negative duration, unlike the short bursts of the other presets; the rate computed
            // below therefore depends only on the lifespan.
            e.duration = -1;
            e.maxParticles = maxNrOfParticles;
            e.angle = 360;
            e.angleVariance = 360;
            e.gravity.x = 0;
            e.gravity.y = 0;

            //SpawnEmitterType
            {
                e.spawnType = EmitterSpawnTypes.Point;
                e.sourcePosition.x = pos.x;
                e.sourcePosition.y = pos.y;
                // Spawn spread is 0.6 × size on both axes, for example 60 for a size of 100.
                e.sourcePositionVariance.x = size * 0.6f;
                e.sourcePositionVariance.y = size * 0.6f;
            }

            //Move emitter (vector linear)
            {
                e.moveEaseMethod = EaseMethods.easeMethodFixed;
                e.speed = 0;
                e.speedVariance = 0;
            }

            //Particle size emitter
            {
                e.startParticleSize = 1.000f;
                e.startParticleSizeVariance = 0;
                e.finishParticleSize = 0.000f;
                e.finishParticleSizeVariance = 0;
                e.particleSizeEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Particle colors emitters 
            {
                e.startColor.a = 1;
                e.startColor.b = 1;
                e.startColor.g = 1;
                e.startColor.r = 1;
                e.startColorVariance.a = 0;
                e.startColorVariance.b = 0;
                e.startColorVariance.g = 0;
                e.startColorVariance.r = 0;
                e.finishColor.a = 0;
                e.finishColor.b = 1;
                e.finishColor.g = 1;
                e.finishColor.r = 1;
                e.finishColorVariance.a = 0;
                e.finishColorVariance.b = 0;
                e.finishColorVariance.g = 0;
                e.finishColorVariance.r = 0;
                e.fadeParticlesIn = true;
                e.colorEaseMethod = EaseMethods.easeMethodInCirc;
            }

            //Basic emitters
            {
                e.maxRadius = 0f;
                e.maxRadiusVariance = 0f;
                e.minRadius = 0f;
                // Spin of 5000 degrees per second with variance 1000 under the PerSecond rotation
                // type.
                e.rotatePerSecond = 5000;
                e.rotatePerSecondVariance = 1000;
                e.rotationEnd = 90;
                e.rotationEndVariance = 90;
                e.rotationStart = 90;
                e.rotationStartVariance = 90;
                e.rotationType = RotationTypes.PerSecond;
                e.rotationEaseMethod = EaseMethods.easeMethodLinear;
            }

            //Move emitter (gravitation)
            {
                e.radialAccelVariance = 0f;
                e.radialAcceleration = -150;
                e.tangentialAccelVariance = 0f;
                e.tangentialAcceleration = 0;
            }

            // With maxNrOfParticles = 10: 10 / 0.6 ≈ 16.7 against 10 / -1 = -10, so Max picks
            // about 16.7 per second, roughly enough to refill the cap once per average lifespan.
            var rateByLifespan = (e.maxParticles / e.particleLifespan);
            var rateByDuration = (e.maxParticles / e.duration);
            e.emissionRate = Mathf.Max(rateByLifespan, rateByDuration);
            e.emitCounter = 0;
            e.elapsedTime = 0;
            e.particleCount = 0;
        }
    }
    
}
